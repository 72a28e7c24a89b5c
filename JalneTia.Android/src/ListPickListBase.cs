/*
 * Serves as the base for pick-list rows. It stores the selected item and, while
 * IsTextBoundToSelectedItem is true (the default), copies its display text into Text. Its dialog
 * toolbar gets a back button that pops the dialog, and, when IsAddButtonVisible is set, an add
 * button that raises AddButtonClick. The add button's look depends on whether AddButtonText is
 * empty.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Widget;
using JalneTia;

namespace JalneTia
{
	public class ListPickListBase : ListDialogView
	{
		private object _selectedItem;

		/// <summary>
		/// A public delegate field, not an event, so assigning it from outside with = replaces any
		/// handlers already attached.
		/// </summary>
		public EventHandler AddButtonClick;

        #region Properties

		public override object SelectedItem
		{
			get => _selectedItem;
			set
			{
				if (_selectedItem == value)
					return;

				_selectedItem = value;

				// When unbound, Text keeps whatever it was last given, regardless of the
				// selection.
				if (IsTextBoundToSelectedItem)
					Text = GetDisplayText(value);

				RaisePropertyChanged(nameof(SelectedItem));
			}
		}

		public SystemButtonType AddButtonType
		{
			get; set;
		} = SystemButtonType.Add;

		public bool IsAddButtonVisible
		{
			get; set; 
		}

		public string AddButtonText
		{
			get; set; 
		}

		public bool IsTextBoundToSelectedItem
		{
			get; set; 
		}

		#endregion

	    #region Constructors

		public ListPickListBase(Context context, string labelText) : base(context, labelText)
		{
			Initialize();
		}

		public ListPickListBase(Context context) : base(context)
		{
			Initialize();
		}

		public ListPickListBase(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ListPickListBase(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListPickListBase(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

        #endregion

		/// <summary>
		/// Do additional initialization for this view.
		/// </summary>
		void Initialize()
		{
			IsTextBoundToSelectedItem = true;
		}

		protected override void ConfigureDialog(ToolBar toolBar, ContentHolder contentHolder)
		{
			// Layout is held back while the toolbar is rebuilt; the finally block resumes it even
			// if configuration throws.
			toolBar.SuspendLayout();
			try
			{
				base.ConfigureDialog(toolBar, contentHolder);

				var backButton = new ToolBarButton(Context, SystemButtonType.Back, () =>
				{
					PopFromWorkspace(true);
				});

                toolBar.LeftView = backButton;

				if (IsAddButtonVisible)
				{
				    ToolBarButton addButton;

					// An empty or null AddButtonText gives a button of AddButtonType alone;
					// otherwise the text is shown on it.
					if (string.IsNullOrEmpty(AddButtonText))
					{
					    addButton = new ToolBarButton(Context, AddButtonType, () =>
					    {
					        RaiseAddButtonClick();
					    });
					}
					else
					{
					    addButton = new ToolBarButton(Context, AddButtonType, AddButtonText, () =>
					    {
					        RaiseAddButtonClick();
					    });
					}

					// Sets the button's accessibility description to "add".
					addButton.ContentDescription = "add";
					toolBar.RightView = addButton;
				}
			}
			finally
			{
				toolBar.ResumeLayout();
			}
		}

		private void RaiseAddButtonClick()
		{
			AddButtonClick?.Invoke(this, EventArgs.Empty);
		}

	
	}
}
