/*
 * Lets the user pick one item from a list shown in a dialog opened from this row. When the dialog
 * is built, ConfigureDialog stacks an info view above a list of tick rows, taking items from
 * ItemsSourceFunc if set and from ItemsSource otherwise. Each bound row shows GetDisplayText of
 * its item, ticked when it is SelectedItem. Clicking a row selects it and closes the dialog. With
 * AllowUnselect, clicking the selected row clears it and leaves the dialog open. Refresh re-reads
 * ItemsSourceFunc into an open list.
 */
using System;
using System.Collections;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalneTia;

namespace JalneTia
{
	public class ListPickList : ListPickListBase
	{
		private ListView _listView;
		private InfoView _infoView;
		private IEnumerable _itemsSource;
		private string _infoText;

	    #region Properties

		public IEnumerable ItemsSource
		{
			get => _itemsSource;
			set
			{
				if (_itemsSource == value)
					return;

				_itemsSource = value;
				RaisePropertyChanged(nameof(ItemsSource));
				// A new items source clears the selection, so an item from the old source is not
				// kept.
				SelectedItem = null;
			}
		}

		public string InfoText
		{
			get => _infoText;
			set
			{
				if (_infoText == value)
					return;

				_infoText = value;
				// _infoView exists only once the dialog has been built; before that the value
				// waits in _infoText, which ConfigureDialog applies.
				if (_infoView != null)
					_infoView.InfoText = value;
				RaisePropertyChanged(nameof(InfoText));
			}
		}

		public bool AllowUnselect
		{
			get; set; 
		}

		/// <summary>
		/// Lets you change the items source dynamically
		/// </summary>
		public Func<IEnumerable> ItemsSourceFunc
		{
			get; set; 
		}

		/// <summary>
		/// Whether the list shows a hint row (NoItemsCaption, or the list's default) when it has no items.
		/// </summary>
		public bool ShowNoItemsElementIfEmpty { get; set; }

		public string NoItemsCaption { get; set; }

		#endregion

		#region Constructors

		public ListPickList(Context context, string labelText) : base(context, labelText)
		{
			Initialize();
		}

		public ListPickList(Context context) : base(context)
		{
			Initialize();
		}

		public ListPickList(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected ListPickList(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public ListPickList(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}

		#endregion
		
		/// <summary>
		/// Do additional initialization for this view.
		/// </summary>
		void Initialize()
		{
		}

	    protected override void ConfigureDialog(ToolBar toolBar, ContentHolder contentHolder)
		{
			base.ConfigureDialog(toolBar, contentHolder);

			var layout = new LinearLayout(Context);
			layout.Orientation = Orientation.Vertical;

			layout.SetBackgroundColor(ColorHelper.Paper);

			_infoView = new InfoView(Context);
			_infoView.InfoText = _infoText;
			layout.AddView(_infoView);

			_listView = new ListView(Context);
			_listView.LayoutParameters = new ViewGroup.LayoutParams( ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.MatchParent);
			// These settings are read when the dialog is built; changing them later does not
			// affect a list already shown.
			_listView.IsNoItemsHintVisible = ShowNoItemsElementIfEmpty;
			if (NoItemsCaption != null)
				_listView.NoItemsHint = NoItemsCaption;

			_listView.GetItemViewType += (s, e) =>
			{
				// Every row is a ListTickView, which OnBindItemView and OnItemClick rely on when
				// they cast e.View.
				e.ViewType = typeof(ListTickView);
			};
			_listView.BindItemView += (s, e) =>
			{
				OnBindItemView(e);
			};
			_listView.ItemClick += (s, e) =>
			{
				OnItemClick(e);
			};
            // When set, the function takes priority and is called once per dialog build.
            _listView.ItemsSource = ItemsSourceFunc != null ? ItemsSourceFunc?.Invoke() : _itemsSource;

			layout.AddView(_listView);

			contentHolder.SetContentView(layout);
		}

		protected virtual void OnBindItemView(BindListItemEventArgs e)
		{
			var view = (ListTickView)e.View;
			var item = e.Item;
			
			view.Text = GetDisplayText(item);
			// Compared by reference, so only the very object held in SelectedItem is ticked.
			view.IsChecked = item == SelectedItem;
		}

		protected virtual void OnItemClick(ListItemClickEventArgs e)
		{
			var view = (ListTickView)e.View;
			var item = e.Item;

			// With AllowUnselect, tapping the ticked row clears the selection and keeps the dialog
			// open; any other tap selects the item and closes the dialog with animation.
			if (AllowUnselect && SelectedItem == item)
			{
				SelectedItem = null;
				view.IsChecked = false;
			}
			else
			{
				SelectedItem = item;
				PopFromWorkspace(true);
			}		
		}

		/// <summary>
		/// Refresh the items source
		/// </summary>
		public void Refresh()
		{
			// Does nothing before the dialog exists or without ItemsSourceFunc; a plain
			// ItemsSource is not reloaded.
			if(_listView != null && ItemsSourceFunc != null)
				_listView.ItemsSource = ItemsSourceFunc();
		}
	}

}
