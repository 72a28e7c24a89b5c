/*
 * Describes a labelled Android text-entry control that also takes part in bindings and unbinding.
 * Implementers expose the text and hint, label colour, background colour, gravity and orientation,
 * single-line or multiline mode with a line limit and entry size, keyboard input type and IME
 * action, the enabled state and error-border or error-view display. They also provide focus and
 * cursor placement and hand back the Android view that hosts the editor.
 */
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;

namespace JalneTia
{
    // This interface can be implemented to be a MultilineTextEditor for Android.
    public interface IMultilineTextEditor : IBindings, IUnbind
    {
        TextView LabelTextView { get; set; }
        string Text { get; set; }
        string Hint { get; set; }
        GravityFlags Gravity { get; set; }

        Color TitleColor { get; set; }
        Color BackgroundColor { get; set; }

        Orientation Orientation { get; set; }

        bool IsMultiline { get; set; }
        int MaxLines { get; set; }
        MultilineEntrySize EntrySize { get; set; }

        InputTypes InputType { get; set; }
        ImeAction ImeOptions { get; set; }

        bool IsEnabled { get; set; }

        bool ShowErrorBorder { get; set; }

        bool UseErrorView { get; set; }

        void RequestFocus();
        void MoveCursorToBeginningPosition(int position);

        /// <summary>
        /// Returns the Android View that callers add to their own layout.
        /// </summary>
        View GetView();
    }
}
