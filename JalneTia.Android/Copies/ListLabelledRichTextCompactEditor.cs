/*
 * Compact variant of the labelled rich-text list editor. When EntrySize is Compact, the content
 * area is fixed at twice a dimension-resource height and FrameLayout is hidden. For any other size
 * the content wraps and FrameLayout is shown. The row shows an arrow accessory instead of the edit
 * button, and tapping the label opens editing directly.
 */
using Android.Content;
using Android.Views;

namespace JalneTia
{
	public class ListLabelledRichTextCompactEditor : ListLabelledRichTextEditor
	{
	    /// <summary>
	    /// Static, so it is shared by every instance; 0 means the dimension has not been read yet.
	    /// </summary>
	    static int _defaultHeight = 0;

		MultilineEntrySize _entrySize;
		
		public override MultilineEntrySize EntrySize
		{
			get { return _entrySize; }
			set
			{
				// Setting the same value changes no layout and raises no PropertyChanged.
				if (_entrySize != value)
				{
					_entrySize = value;

					if (_entrySize == MultilineEntrySize.Compact)
					{
						// Example: if the dimension resolves to 48 px, the compact content area is
						// 96 px tall.
						LinearLayoutContent.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, (int)(DefaultHeight * 2)); 
						FrameLayout.Visibility = ViewStates.Gone;
					}
					else
					{
						LinearLayoutContent.LayoutParameters = new Android.Widget.LinearLayout.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
						FrameLayout.Visibility = ViewStates.Visible;
					}

					RaisePropertyChanged("EntrySize");
				}
			}
		}

	    int DefaultHeight
	    {
	        get
	        {
	            // Read lazily and only once; while Resources is null this returns 0, which gives a
	            // compact height of 0.
	            if (_defaultHeight == 0 && Resources != null)
	            {
	                _defaultHeight = Resources.GetDimensionPixelSize(Resource.Dimension.list_labelled_rich_text_compact_editor_height);
	            }

                return _defaultHeight;
	        }
	    }

		public ListLabelledRichTextCompactEditor(Context context, string labelText, string hintText = null) : base(context, labelText)
		{
			Hint = hintText;

			RightItemAccessoryType = ListItemAccessoryType.Arrow;
		}
	    
		protected override void Initialize()
		{
			base.Initialize();

			// Null checks let Initialize cope with layouts lacking these views.
			if (RichTextEditorEditButton != null)
			{
				RichTextEditorEditButton.Visibility = ViewStates.Gone;
			}
			if (RightAccessoryViewHolder != null)
			{
				RightAccessoryViewHolder.Visibility = ViewStates.Visible;
			}

			SetHintVisibility();
		}

		/// <summary>
		/// Replaces the base label-click behaviour so that a label tap starts editing.
		/// </summary>
		protected override void OnLabelTextViewClicked(object sender, System.EventArgs e)
		{
			EditEntry();
		}
	}
}
