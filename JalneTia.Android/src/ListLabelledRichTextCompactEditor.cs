using Color = Android.Graphics.Color;

namespace JalneTia
{
    /// <summary>
    /// Rich-text row that stays one line high, hides its edit button and shows an arrow, opening
    /// the editor when the label is tapped.
    /// </summary>
    public class ListLabelledRichTextCompactEditor : ListLabelledRichTextEditor
    {
        /// <summary>
        /// Static, so the pixel size is read from resources once and shared by every instance; 0
        /// means it has not been read yet.
        /// </summary>
        private static int _defaultHeight;

        private MultilineEntrySize _entrySize;

        private int DefaultHeight
        {
            get
            {
                // The value is not cached while Resources is null, so a later call can still load
                // it.
                if (_defaultHeight == 0 && Resources != null)
                    _defaultHeight = Resources.GetDimensionPixelSize(Resource.Dimension.listLabelledEditText_heightCompact);

                return _defaultHeight;
            }
        }

        public override MultilineEntrySize EntrySize
        {
            get
            {
                return _entrySize;
            }
            set
            {
                if (_entrySize != value)
                {
                    _entrySize = value;

                    // If its compact then set the height to the height of the row rather than the default height of the 
                    // control
                    if (_entrySize == MultilineEntrySize.Small)
                    {
                        // If there's no text in the box then don't show it, otherwise there just is a big gap showing
                        // it next to the hint text
                        int height;
                        // The height is worked out only when EntrySize changes; text added later
                        // does not resize the row.
                        if (string.IsNullOrEmpty(Text))
                        {
                            height = ViewGroup.LayoutParams.WrapContent;
                        }
                        else
                        {
                            height = DefaultHeight*2; // Not sure why, but it just shows one row unless times by two
                        }
                        // Compact hides FrameLayout, and every other size shows it again with
                        // content at wrap height.
                        LinearLayoutContent.LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.MatchParent, height);
                        FrameLayout.Visibility =  Android.Views.ViewStates.Gone;
                    }
                    else
                    {
                        LinearLayoutContent.LayoutParameters = new LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
                        FrameLayout.Visibility = Android.Views.ViewStates.Visible;
                    }                   

                    RaisePropertyChanged("EntrySize");
                }
            }
        }

        public ListLabelledRichTextCompactEditor(Android.Content.Context context, string labelText, string hintText = null) : base(context, labelText)
        {
            Hint = hintText;
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void Initialize()
        {
            base.Initialize();
            
            // Both views are null-checked because Initialize runs from the base class and may find
            // them missing.
            if (RichTextEditorEditButton != null)
                RichTextEditorEditButton.Visibility = Android.Views.ViewStates.Gone;
            if (RightAccessoryViewHolder != null)
                RightAccessoryViewHolder.Visibility = Android.Views.ViewStates.Visible;
            
            SetHintVisibility();
        }
        
        protected override void OnLabelTextViewClicked(object sender, System.EventArgs e)
        {
            // Trigger the editor to show when they click on the label.
            EditEntry();
        }
    }
}
