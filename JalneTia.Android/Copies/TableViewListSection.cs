/*
 * Builds a table section whose rows are one view per item of ItemsSource, with optional add and
 * secondary buttons placed before or after the items and a hint row shown when there are no items.
 * Each change to a display property, a new source or a collection-change notification rebuilds
 * every row through RefreshItems. Before a rebuild, Clear unbinds the item views and, with caching
 * on, stacks them for reuse. A cached view is rebound to the next item. Otherwise a view is
 * obtained from GetItemViewType, GetItemView or a plain ListTextView. Clicks from the owning
 * TableView are mapped back to the source item by position.
 */
using Android.Content;
using Android.Views;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

namespace JalneTia
{
	#region - TableViewListSection -

	public class TableViewListSection : TableViewSection
	{
		/// <summary>
		/// Item views taken off the section by Clear, popped again by RefreshItems in reverse
		/// order; the hint and both buttons are never put here.
		/// </summary>
		private readonly Stack<View> _cachedViews = new Stack<View>();
		private IEnumerable _itemsSource;
		private string _noItemsHint = AppStrings.NoItems;
		private ListTextView _noItemsHintTextView;
		private bool _isNoItemsHintVisible;
		private bool _isAddNewButtonOnTop;
		private bool _isAddButtonVisible;
		private bool _isSecondaryButtonVisible;

		private string _addButtonText = AppStrings.New;
		private string _secondaryButtonText = AppStrings.New;

		#region - Public Properties -

		public ListButton AddButton { get; set; }

		public ListButton SecondaryButton { get; set; }

		public bool IsAddButtonOnTop
		{
			get { return _isAddNewButtonOnTop; }
			set
			{
				// Every setter below that changes a value rebuilds all rows, because the button
				// position decides where the buttons go in RefreshItems.
				if (_isAddNewButtonOnTop != value)
				{
					_isAddNewButtonOnTop = value;
					RefreshItems();
					RaisePropertyChanged(nameof(IsAddButtonOnTop));
				}
			}
		}

		public override TableView TableView
		{
			get
			{
				return base.TableView;
			}
			set
			{
				// Moves the click handler from the old table to the new one, so only the current
				// table delivers clicks to this section.
				if (base.TableView != null)
					base.TableView.ItemClick -= TableView_ItemClick;

				base.TableView = value;

				if (base.TableView != null)
					base.TableView.ItemClick += TableView_ItemClick;
			}
		}

		public IEnumerable ItemsSource
		{
			get { return _itemsSource; }
			set
			{
				// This is a reference comparison, so assigning the same collection again does not
				// rebuild, even if its contents changed.
				if (_itemsSource == value)
					return;

				// Only collections raising change notifications are followed; a plain IEnumerable
				// is read once and only shown again after another rebuild.
				if (_itemsSource != null && _itemsSource is INotifyCollectionChanged)
					((INotifyCollectionChanged)_itemsSource).CollectionChanged -= ItemsSourceCollectionChanged;

				_itemsSource = value;

				if (_itemsSource != null && _itemsSource is INotifyCollectionChanged)
					((INotifyCollectionChanged)_itemsSource).CollectionChanged += ItemsSourceCollectionChanged;

				RefreshItems();
				RaisePropertyChanged(nameof(ItemsSource));
			}
		}

		public bool IsNoItemsHintVisible
		{
			get { return _isNoItemsHintVisible; }
			set
			{
				if (_isNoItemsHintVisible == value)
					return;

				_isNoItemsHintVisible = value;
				RefreshItems();
				RaisePropertyChanged(nameof(IsNoItemsHintVisible));
			}
		}


		public string NoItemsHint
		{
			get
			{
				return _noItemsHint;
            }
			set
			{
				if (_noItemsHint == value)
				{
					return;
				}

				_noItemsHint = value;
				RefreshItems();
				RaisePropertyChanged(nameof(NoItemsHint));
			}
		}

		public bool IsAddButtonVisible
		{
			get { return _isAddButtonVisible; }
			set
			{
				if (_isAddButtonVisible == value)
					return;

				_isAddButtonVisible = value;
				RefreshItems();
				RaisePropertyChanged(nameof(IsAddButtonVisible));
			}
		}

		public string AddButtonText
		{
			get
			{
				return _addButtonText;
			}
			set
			{
				if (_addButtonText == value)
				{
					return;
				}

				_addButtonText = value;
				RefreshItems();
				RaisePropertyChanged(nameof(AddButtonText));
			}
		}

		public bool IsSecondaryButtonVisible
		{
			get { return _isSecondaryButtonVisible; }
			set
			{
				if (_isSecondaryButtonVisible == value)
					return;

				_isSecondaryButtonVisible = value;
				RefreshItems();
				RaisePropertyChanged(nameof(IsSecondaryButtonVisible));
			}
		}

		public string SecondaryButtonText
		{
			get
			{
				return _secondaryButtonText;
			}
			set
			{
				if (_secondaryButtonText == value)
				{
					return;
				}

				_secondaryButtonText = value;
				RefreshItems();
				RaisePropertyChanged(nameof(SecondaryButtonText));
			}
		}

		public bool UseViewCaching { get; set; }

		#endregion

		#region - Events -

		/// <summary>Raised when a new view is needed for an item; a view type set here is created with the context as its only argument.</summary>
		public event EventHandler<GetListItemTypeEventArgs> GetItemViewType;

		/// <summary>Raised when a new view is needed and no view type was given; set the view to use for the item.</summary>
		public event EventHandler<GetListItemEventArgs> GetItemView;

		/// <summary>Raised after a view has been bound to its item.</summary>
		public event EventHandler<BindListItemEventArgs> BindItemView;

		/// <summary>Raised when the view of an item is clicked.</summary>
		public event EventHandler<ListItemClickEventArgs> ItemClick;

		public event EventHandler AddButtonClick;
        public event EventHandler SecondaryButtonClick;

		#endregion

		#region - Constructors -

		public TableViewListSection(Context context, bool isAddNewButtonOnTop = true) : base(context)
		{
			_isAddNewButtonOnTop = isAddNewButtonOnTop;
			Initialize();
		}

		public TableViewListSection(Context context, string headerText, bool isAddNewButtonOnTop = true) : base(context, headerText)
		{
			_isAddNewButtonOnTop = isAddNewButtonOnTop;
			Initialize();
		}

		#endregion

		#region - UI Life Cycle -

		private void Initialize()
		{
			UseViewCaching = true;
		}

		/// <summary>
		/// Clearing the source detaches the collection-change handler before the base class
		/// unbinds.
		/// </summary>
		protected override void OnUnbind()
		{
			ItemsSource = null;
			base.OnUnbind();
		}

		#endregion
		#region - Methods -

		public override void Clear()
		{
			// Buttons and the hint row are kept by this class and reused, so only item views are
			// unbound and cached.
			foreach (View item in this)
			{
				if (item != _noItemsHintTextView && item != AddButton && item != SecondaryButton)
				{
					(item as IUnbind)?.Unbind();
					if (UseViewCaching)
						_cachedViews.Push(item);
				}
			}

			base.Clear();
		}

		#endregion

		#region - Private Methods -

		/// <summary>
		/// Order of rows is fixed: top buttons, then either the items or the hint, then bottom
		/// buttons; the no-items hint appears only when the source is null or empty.
		/// </summary>
		private void RefreshItems()
		{
			// Suspending around the whole rebuild, with resume in finally, lets the table see one
			// change even when a handler throws.
			TableView?.SuspendItemsChanged();
			try
			{
				Clear();

				// Copying the source first means the loop works on a snapshot of the items.
				var models = new List<object>();
				if (_itemsSource != null)
				{
					models.AddRange(_itemsSource);
				}

				if (_isAddButtonVisible && _isAddNewButtonOnTop)
				{
					Add(GetAddButton());
				}
				if (_isSecondaryButtonVisible && _isAddNewButtonOnTop)
				{
					Add(GetSecondaryButton());
				}

				if (!models.Any())
				{
					if (_isNoItemsHintVisible)
					{
						Add(GetNoItemsHintTextView());
					}
				}
				else
				{
					foreach (var model in models)
					{
						View cachedView = null;
						// A cached view skips GetItemViewType and GetItemView, so it is reused for
						// the next item whatever item it was made for.
						if (UseViewCaching && _cachedViews.Any())
							cachedView = _cachedViews.Pop();

						var modelView = GetViewForItem(model, cachedView);
						Add(modelView);
					}
				}

				if (_isAddButtonVisible && !_isAddNewButtonOnTop)
				{
					Add(GetAddButton());
				}
				if (_isSecondaryButtonVisible && !_isAddNewButtonOnTop)
				{
					Add(GetSecondaryButton());
				}
			}
			finally
			{
				TableView?.ResumeItemsChanged();
			}
		}

		private void TableView_ItemClick(object sender, ListItemViewClickEventArgs e)
		{
			var clickedView = e.View;
			// Non-item rows carry no source item, so their clicks are ignored here; the buttons
			// raise their own events.
			if (clickedView == AddButton || clickedView == SecondaryButton || clickedView == _noItemsHintTextView)
				return;
			var index = Items.IndexOf(clickedView);
			if (Items.Count == 0 || index <= -1 || index >= Items.Count)
				return;

			// Rows above the items shift positions. With both buttons on top, row 3 becomes item 1
			// (3 - 1 - 1), since rows 0 and 1 hold the buttons.
			if (_isAddButtonVisible && _isAddNewButtonOnTop)
				index--;
			if (_isSecondaryButtonVisible && _isAddNewButtonOnTop)
				index--;

			var ev = new ListItemClickEventArgs(_itemsSource.ItemAtIndex(index), clickedView);
			
			RaiseItemClick(ev);
		}

		private void RaiseGetItemViewType(GetListItemTypeEventArgs e)
		{
			GetItemViewType?.Invoke(this, e);
		}

		private void RaiseGetItemView(GetListItemEventArgs e)
		{
			GetItemView?.Invoke(this, e);
		}	

		private void RaiseBindItemView(BindListItemEventArgs e)
		{
			BindItemView?.Invoke(this, e);
		}

		private void RaiseItemClick(ListItemClickEventArgs e)
		{
			ItemClick?.Invoke(this, e);
		}

		private void RaiseAddButtonClick()
		{
			AddButtonClick?.Invoke(this, EventArgs.Empty);
		}

		private void RaiseSecondaryButtonClick()
		{
			SecondaryButtonClick?.Invoke(this, EventArgs.Empty);
		}

		private View GetNoItemsHintTextView()
		{
			if (_noItemsHintTextView == null)
				_noItemsHintTextView = new ListTextView(Context)
				{
					Gravity = GravityFlags.Center,
					TextColor = ColorHelper.Concrete,
					IsEnabled = false
				};

			_noItemsHintTextView.Text = _noItemsHint;

			return _noItemsHintTextView;

		}

		/// <summary>
		/// New views are looked for in order: a type from GetItemViewType created with the context,
		/// then a view from GetItemView, then a plain ListTextView.
		/// </summary>
		private View GetViewForItem(object item, View cachedView)
		{
			var modelView = cachedView;
			if (modelView == null)
			{
				// no cached view, ask for a view type or a view
				var viewTypeArgs = new GetListItemTypeEventArgs(item);
				RaiseGetItemViewType(viewTypeArgs);
				if (viewTypeArgs.ViewType != null)
				{
					try
					{
						modelView = (View)Activator.CreateInstance(viewTypeArgs.ViewType, new object[] { Context });
					}
					catch (Exception ex)
					{
						// Activator wraps a constructor's exception in TargetInvocationException,
						// so the inner one is thrown to show the real cause.
						throw ex.InnerException ?? ex;
					}
				}
				else
				{
					// OnGetItemView Event Hander
					var getViewArgs = new GetListItemEventArgs(item);
					RaiseGetItemView(getViewArgs);
					modelView = getViewArgs.View;
				}

                // no recycling / event handler.
                if (modelView == null)
                {
                    modelView = new ListTextView(Context); //return new view
                }
            }

			//bind view to item if the view is bindable
			(modelView as IBind)?.Bind(item);

			var eventArgs = new BindListItemEventArgs(item, modelView);
			RaiseBindItemView(eventArgs); //expose view to class clients

			return modelView;
		}

		private View GetAddButton()
		{
			// Each button is created once and its click handler attached once; later rebuilds only
			// refresh its text.
			if (AddButton == null)
			{
				AddButton = new ListButton(Context)
				{
					SystemButtonType = SystemButtonType.AddItem
				};
				AddButton.ButtonClick += (s, e) => RaiseAddButtonClick();
			}

			AddButton.Text = _addButtonText;

			return AddButton;
		}

		private View GetSecondaryButton()
		{
			if (SecondaryButton == null)
			{
				SecondaryButton = new ListButton(Context)
				{
					SystemButtonType = SystemButtonType.AddItem
				};
				SecondaryButton.ButtonClick += (s, e) => RaiseSecondaryButtonClick();
			}

			SecondaryButton.Text = _secondaryButtonText;

			return SecondaryButton;
		}

		private void ItemsSourceCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			RefreshItems();
		}

		#endregion
	}

	#endregion
}
