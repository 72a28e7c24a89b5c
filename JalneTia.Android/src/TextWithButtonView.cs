/*
 * Builds a vertical, centred stack of two TextViews and a primary ListButton. They are added in
 * that order, so the title sits above the subtext and the button comes last. Text, Subtext and
 * ButtonText pass straight through to those views, and the button's action raises Tap with this
 * view as sender.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// An empty-state prompt: a title, a subtext and one primary button below them, centred.
    /// Tap is raised when the button is pressed.
    /// </summary>
    public class TextWithButtonView : LinearLayout
    {
        private readonly TextView _textView;
        private readonly TextView _subtextView;
        private readonly ListButton _button;

        public event EventHandler Tap;

        public TextWithButtonView(Context context) : base(context)
        {
            Orientation = Orientation.Vertical;
            SetGravity(GravityFlags.Center);
            _textView = new TextView(context) { Gravity = GravityFlags.Center };
            _subtextView = new TextView(context) { Gravity = GravityFlags.Center };
            // Tap is read when the button is pressed, not here, so handlers added after
            // construction still run. With no handler attached, a press does nothing.
            _button = new ListButton(context, SystemButtonType.Primary, () => Tap?.Invoke(this, EventArgs.Empty));
            AddView(_textView);
            AddView(_subtextView);
            AddView(_button);
        }

        public string Text
        {
            get { return _textView.Text; }
            set { _textView.Text = value; }
        }

        public string Subtext
        {
            get { return _subtextView.Text; }
            set { _subtextView.Text = value; }
        }

        public string ButtonText
        {
            get { return _button.Text; }
            set { _button.Text = value; }
        }
    }
}
