/*
 * The constructor fills a horizontal LinearLayout through AddButton, left button first, then
 * installs that layout as the row's content; the created buttons stay reachable through the two
 * read-only properties.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// List row with two buttons side by side, each half the row wide, each with its own style,
    /// caption and action.
    /// </summary>
    public class DoubleListButton : ListItemView
    {
        public DoubleListButton(Context context, SystemButtonType leftButtonType, string leftText, Action leftClick,
            SystemButtonType rightButtonType, string rightText, Action rightClick) : base(context)
        {
            var layout = new LinearLayout(context) { Orientation = Orientation.Horizontal };
            // Order of AddView sets position: the left button is added first, so it sits at the
            // row's start.
            LeftButton = AddButton(layout, leftButtonType, leftText, leftClick);
            RightButton = AddButton(layout, rightButtonType, rightText, rightClick);
            SetContentView(layout);
        }

        public Button LeftButton { get; }

        public Button RightButton { get; }

        private static Button AddButton(LinearLayout layout, SystemButtonType buttonType, string text, Action click)
        {
            var button = new Button(layout.Context, buttonType, text, click);
            // Width 0 with weight 1 makes the layout share the row's width by weight; with two
            // equal weights a 400 px row gives each button 200 px.
            layout.AddView(button, new LinearLayout.LayoutParams(0, ViewGroup.LayoutParams.WrapContent, 1));
            return button;
        }
    }
}
