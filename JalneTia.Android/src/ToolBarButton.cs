using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    /// <summary>
    /// Button placed in a ToolBar's left, right or title slots: a Button styled by its SystemButtonType,
    /// running its action on click.
    /// </summary>
    public class ToolBarButton : Button
    {
        public ToolBarButton(Context context) : base(context)
        {
        }

        public ToolBarButton(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        public ToolBarButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        protected ToolBarButton(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public ToolBarButton(Context context, SystemButtonType systemButtonType, Action click) : base(context, systemButtonType, click)
        {
        }

        public ToolBarButton(Context context, SystemButtonType systemButtonType, string title, Action click) : base(context, systemButtonType, title, click)
        {
        }
    }
}
