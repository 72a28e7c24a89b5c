namespace JalneTia.Framework.Controls
{
    using System;
    using global::Android.Content;
    using global::Android.Runtime;
    using global::Android.Util;
    using global::Android.Views;
    using global::Android.Widget;
    using JalneTia.Framework;

    /// <summary>
    /// Class ListDialogMultiLineEntryView
    /// </summary>
    /// <seealso cref="JalneTia.Framework.Controls.ListDialogView" />
    public class ListDialogMultiLineEntryView : ListDialogView
    {
        #region static fields
        private const int DefaultHeight = 250;

        private const int DefaultPadding = 15;
        #endregion

        #region properties
        public bool IsEditable { get; set; }
        #endregion

        #region constructor
        public ListDialogMultiLineEntryView(Context context, string labelText)
            : base(context, labelText)
        {
        }

        public ListDialogMultiLineEntryView(Context context)
            : base(context)
        {
        }

        public ListDialogMultiLineEntryView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
        }

        protected ListDialogMultiLineEntryView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
        }

        public ListDialogMultiLineEntryView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
        }
        #endregion

        protected override void InitializeView()
        {
#if __ANDROID__
            SetContentView(Resource.Layout.ListDialogListEntryCellLayout);

            LinearLayoutContent = FindViewById<LinearLayout>(Resource.Id.ListDialogListEntryViewContent);
            TextViewText = FindViewById<TextView>(Resource.Id.ListDialogListEntryViewTextView);
            TextViewHint = FindViewById<TextView>(Resource.Id.ListDialogListEntryViewHint);
            LabelTextView = FindViewById<TextView>(Resource.Id.ListDialogListEntryViewLabel);
            LeftAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.ListDialogListEntryViewLeftAccessory);
            RightAccessoryViewHolder = FindViewById<ContentHolder>(Resource.Id.ListDialogListEntryViewRightAccessory);
            ErrorView = FindViewById<ErrorView>(Resource.Id.ListDialogListEntryViewErrorView);
            TextColor = ColorHelper.TextColor;
            this.TextSize = (float)Resources.GetDimensionPixelSize(Resource.Dimension.ControlTextSize);
            IsMultiline = true;
            TextAlignment = TextAlignment.TextStart;
            TextViewText.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, DefaultHeight);
            TextViewHint.LayoutParameters = new LinearLayout.LayoutParams(LayoutParams.MatchParent, DefaultHeight);
#endif
        }

        protected override void ConfigureDialog(ToolBar toolBar, ContentHolder contentHolder)
        {
            toolBar.SuspendLayout();
            try
            {
                var editText = new JalneTia.EditText(this.Context)
                {
                    Text = this.Text,
                    IsMultiline = true,
                    Gravity = GravityFlags.Top,
                    TextAlignment = TextAlignment.TextStart,
                    Enabled = IsEditable,
                    LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent)
                };
                editText.SetPadding(DefaultPadding, DefaultPadding, DefaultPadding, DefaultPadding);
                editText.SetTextSize(ComplexUnitType.Px, TextSize);
                editText.SetBackgroundResource(global::Android.Resource.Color.Transparent);

                var cancelButton = new ToolBarButton(this.Context, SystemButtonType.Back,
                    () =>
                    {
                        Text = editText.Text;
                        this.PopFromWorkspace(true);
                    });
                toolBar.LeftView = cancelButton;

                contentHolder.SetBackgroundColor(ColorHelper.White);
                contentHolder.SetContentView(editText);

                base.ConfigureDialog(toolBar, contentHolder);
            }
            finally
            {
                toolBar.ResumeLayout();
            }
        }
    }
}
