/*
 * Hosts the supplier screen: the toolbar, tab bar and content holder from the view_supplier_detail
 * layout, with one tab per page. The constructor builds the detail table and the notes list,
 * builds the purchase order and bill lists only if the feature access service allows them, and
 * then calls OnBind. OnBind subscribes to the view model, rebuilds the toolbar and tabs, and binds
 * each page; OnUnbind reverses those steps. Picking a tab swaps its page into the content holder,
 * and a failed validation returns to the details tab at the first row in error.
 */
using Android.Views;

namespace JalneTia
{
    public class SupplierDetailView : MonoDroidView<SupplierDetailViewModel>
    {
        /// <summary>
        /// Resolved once in the constructor. Its two checks decide which optional lists are
        /// created, bound, unbound and given tabs.
        /// </summary>
        private readonly Mellatra.Core.Application.FeatureAccess.Interfaces.IFeatureAccessService
            _featureAccessService;

        private ToolBar _toolBar = null!;
        private TabBar _tabBar = null!;
        private ContentHolder _contentHolder = null!;
        private SupplierDetailTableView _supplierDetailTableView = null!;
        /// <summary>
        /// The purchase order and bill lists stay null when their feature check fails, so every use
        /// of them is guarded by the same check.
        /// </summary>
        private RecyclerListView<SupplierNoteEntity, SupplierNoteListItemView> _notesListView = null!;
        private RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView> _purchaseOrdersListView = null!;
        private RecyclerListView<SupplierInvoiceEntity, SupplierInvoiceListStatusView> _supplierInvoicesListView = null!;

        public SupplierDetailView(MainActivity mainActivity, SupplierDetailViewModel viewModel) : base(
            mainActivity, viewModel)
        {
            _featureAccessService = AppContext.GetService<Mellatra.Core.Application.FeatureAccess.Interfaces.IFeatureAccessService
                >()!;

            // Order matters here: the layout must be set before FindViewById can find the tab bar
            // and content holder, and every page must exist before OnBind passes them to
            // UpdateTabBar.
            SetContentView(Resource.Layout.view_supplier_detail);
            InitializeTabBar();
            InitializeContentHolder();
            InitializeDetailTableView();
            InitializeNotesListView();

            if (_featureAccessService.CanAccessPurchaseOrders())
            {
                InitializePurchaseOrdersListView();
            }

            if (_featureAccessService.CanAccessCostsAndBills())
            {
                InitializeSupplierInvoicesListView();
            }

            // Runs the first binding directly, once all pages exist.
            OnBind();
        }

        protected override void OnBind()
        {
            ViewModel.Saved += ViewModel_Saved;
            ViewModel.ValidationFailed += ViewModel_ValidationFailed;

            // UpdateToolBarButtons assigns _toolBar, which UpdateToolBarTitle reads, so these two
            // calls must keep this order.
            UpdateToolBarButtons();
            UpdateToolBarTitle();
            UpdateTabBar();
            // The table's Bind subscribes its own ValidationFailed handler after this view's
            // handler, so both react to a failed validation.
            BindDetailTableView();
            BindNotesListView();

            if (_featureAccessService.CanAccessPurchaseOrders())
            {
                BindPurchaseOrdersListView();
            }

            if (_featureAccessService.CanAccessCostsAndBills())
            {
                BindSupplierInvoicesListView();
            }
        }

        protected override void OnUnbind()
        {
            ViewModel.Saved -= ViewModel_Saved;
            ViewModel.ValidationFailed -= ViewModel_ValidationFailed;
            // The table and each list are unbound under the same feature checks used when binding
            // them, and base.OnUnbind runs last.
            _supplierDetailTableView.Unbind();

            UnbindNotesListView();

            if (_featureAccessService.CanAccessPurchaseOrders())
            {
                UnbindPurchaseOrdersListView();
            }

            if (_featureAccessService.CanAccessCostsAndBills())
            {
                UnbindSupplierInvoicesListView();
            }

            base.OnUnbind();
        }

        private void UpdateToolBarButtons()
        {
            // The toolbar is looked up on every call, and both button lists are replaced rather
            // than appended, so repeated calls from ViewModel_Saved do not stack buttons.
            _toolBar = FindViewById<ToolBar>(Resource.Id.ToolBar);

            _toolBar.LeftViews = new List<View>
            {
                new ToolBarButton(Context, SystemButtonType.Cancel, ViewModel.Cancel),
            };

            var rightViews = new List<View>
            {
                new ToolBarButton(Context, SystemButtonType.Save, ViewModel.Save),
            };

            // The options action appears only for a supplier that already exists; for a new
            // supplier, the right side holds only Save.
            if (!ViewModel.Supplier.IsNewSupplier)
            {
                rightViews.Add(new ToolBarButton(Context, SystemButtonType.Action, ViewModel.ShowOptions));
            }

            _toolBar.RightViews = rightViews;
        }

        private void UpdateToolBarTitle()
        {
            // Only phones get a bound title; on other device types the toolbar title is left
            // untouched.
            if (DeviceType != DeviceType.Phone)
                return;

            // Clearing the bindings and the title first lets this run on every size change without
            // piling up bindings. Portrait leaves the title empty, and landscape rebinds it.
            _toolBar.LegacyBindings.Clear();

            _toolBar.Title = null;

            if (ServiceManager.DeviceService.DeviceOrientation == DeviceOrientation.Landscape)
            {
                // The source here is the view model, with the dotted path Supplier.SupplierName.
                // The table's bindings differ: they use the Supplier object itself as the source.
                _toolBar.LegacyBindings.Add(nameof(ToolBar.Title), ViewModel, nameof(SupplierDetailViewModel.Supplier) + "." + nameof(SupplierEntity.SupplierName),
                    LegacyBindingMode.OneWay,
                    null,
                    null);
            }
        }

        private void InitializeContentHolder()
        {
            _contentHolder = FindViewById<ContentHolder>(Resource.Id.detail_layout)!;
        }

        private void InitializeTabBar()
        {
            _tabBar = FindViewById<TabBar>(Resource.Id.tab_bar)!;
            _tabBar.SetThemeColour(false);
            _tabBar.ShowBottomBorder = true;

            // Each tab carries its page as its value. A null selection is ignored; any other value
            // is cast to View and shown.
            _tabBar.SelectedValueChanged += (s, e) =>
            {
                if (_tabBar.SelectedValue != null)
                    SetActiveView((View)_tabBar.SelectedValue);
            };
        }

        private void UpdateTabBar()
        {
            // Layout stays suspended while the buttons are rebuilt and is resumed in finally, even
            // if adding a button throws.
            _tabBar.SuspendLayout();
            try
            {
                // Removing every button first keeps a rebind from duplicating the tabs.
                _tabBar.RemoveAllButtons();

                _tabBar.AddButton(AppStrings.Supplier, AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.person_user_dark), () => 
                {
                    // The analytics name is the view model's ScreenName plus a tab suffix. For
                    // example, a ScreenName of "Supplier" is sent as "Supplier/Supplier" here and
                    // as "Supplier/Notes" for the notes tab.
                    ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Supplier");
                }, _supplierDetailTableView, null).SetAutomationIdForView("SupplierDetail");

                _tabBar.AddButton(AppStrings.SupplierNotes, AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.note), () =>
                {
                    ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Notes");
                }, _notesListView, null).SetAutomationIdForView("Notes");

                if (_featureAccessService.CanAccessPurchaseOrders())
                {
                    _tabBar.AddButton(AppStrings.PurchaseOrdersShort,
                        AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.purchase_dark),
                        () =>
                        {
                            ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Purchase Order");
                        },
                        _purchaseOrdersListView,
                        null).SetAutomationIdForView("PurchaseOrders");
                }

                if (_featureAccessService.CanAccessCostsAndBills())
                {
                    _tabBar.AddButton(
                        AppStrings.SupplierInvoices,
                        AndroidX.Core.Content.ContextCompat.GetDrawable(
                            Context,
                            Resource.Drawable.bill_ripple_dark),
                        () =>
                        {
                            ServiceManager.AnalyticsService.SendScreen(ViewModel.ScreenName + "/Bills");
                        },
                        _supplierInvoicesListView,
                        null).SetAutomationIdForView("Bills");
                }
            }
            finally
            {
                _tabBar.ResumeLayout();
            }

            // Set after layout resumes; index 0 is the supplier details tab, the first one added.
            _tabBar.SelectedIndex = 0;
        }

        private void InitializeDetailTableView()
        {
            _supplierDetailTableView = new SupplierDetailTableView(Context);
        }

        private void BindDetailTableView()
        {
            _supplierDetailTableView.Bind(ViewModel);
        }

        private void InitializeNotesListView()
        {
            _notesListView = new RecyclerListView<SupplierNoteEntity, SupplierNoteListItemView>(Context)
            {
                BindListItem = (listItem, item) => { listItem.SupplierNote = item; },
                ItemClickAction = (listItem) => { ViewModel.EditSupplierNote(listItem.SupplierNote); },
                NoItemsHint = AppStrings.NoSupplierNotes,
                AddButtonText = AppStrings.AddNewSupplierNote,
                ShowSecondaryButton = false
            }.SetAutomationIdForView("NotesList");
        }

        private void BindNotesListView()
        {
            _notesListView.Bind();
            // Items follow Supplier.SupplierNotes one way, so the list shows the supplier's
            // current note collection.
            _notesListView.Adapter.LegacyBindings.Add(nameof(RecyclerAdapter<SupplierNoteEntity,
                    SupplierNoteListItemView>.Items),
                ViewModel.Supplier,
                nameof(SupplierEntity.SupplierNotes),
                LegacyBindingMode.OneWay,
                null,
                null);
            // ShowAddButton follows CanUpdate directly, while ShowNoItemsHintIfNoItems follows it
            // through InvertedBooleanConverter. The add button and the empty-list hint are
            // therefore driven in opposite ways.
            _notesListView.LegacyBindings.Add(nameof(RecyclerListView<SupplierNoteEntity,
                    SupplierNoteListItemView>.ShowAddButton),
                ViewModel.Supplier,
                nameof(SupplierEntity.CanUpdate));
            _notesListView.LegacyBindings.Add(nameof(RecyclerListView<SupplierNoteEntity,
                    SupplierNoteListItemView>.ShowNoItemsHintIfNoItems),
                ViewModel.Supplier,
                nameof(SupplierEntity.CanUpdate),
                LegacyBindingMode.OneWay,
                new InvertedBooleanConverter(),
                null);

            // Subscribed with a method group. The removal in UnbindNotesListView builds an equal
            // delegate, with the same target and method, so it detaches exactly this handler.
            _notesListView.AddButtonClick += ViewModel.AddNewSupplierNote;

            _notesListView.ScrollToTop();
        }

        private void UnbindNotesListView()
        {
            _notesListView.AddButtonClick -= ViewModel.AddNewSupplierNote;
            _notesListView.Unbind();
        }

        private void InitializePurchaseOrdersListView()
        {
            _purchaseOrdersListView =
                new RecyclerListView<PurchaseOrderEntity, PurchaseListStatusView>(Context)
                {
                    BindListItem = (listItem, item) =>
                    {
                        listItem.ShowIsSentToSupplier = true;
                        listItem.BoundEntity = item;
                    },
                    ItemClickAction = (listItem) => { ViewModel.EditPurchaseOrder(listItem.BoundEntity); },
                    NoItemsHint = AppStrings.NoPurchaseOrders,
                    AddButtonText = AppStrings.AddNewPurchaseOrder
                }.SetAutomationIdForView("PurchaseOrdersList");
        }

        private void BindPurchaseOrdersListView()
        {
            _purchaseOrdersListView.Bind();
            // Same pattern as the notes list: items come from Supplier.PurchaseOrders, and
            // CanUpdate drives the add button and the empty hint in opposite ways.
            _purchaseOrdersListView.Adapter.LegacyBindings.Add(nameof(RecyclerAdapter<PurchaseOrderEntity,
                    PurchaseListStatusView>.Items),
                ViewModel.Supplier,
                nameof(SupplierEntity.PurchaseOrders),
                LegacyBindingMode.OneWay,
                null,
                null);
            _purchaseOrdersListView.LegacyBindings.Add(nameof(RecyclerListView<PurchaseOrderEntity,
                PurchaseListStatusView>.ShowAddButton), ViewModel.Supplier, nameof(SupplierEntity.CanUpdate));
            _purchaseOrdersListView.LegacyBindings.Add(nameof(RecyclerListView<PurchaseOrderEntity,
                    PurchaseListStatusView>.ShowNoItemsHintIfNoItems),
                ViewModel.Supplier,
                nameof(SupplierEntity.CanUpdate),
                LegacyBindingMode.OneWay,
                new InvertedBooleanConverter(),
                null);

            _purchaseOrdersListView.AddButtonClick += ViewModel.AddNewPurchaseOrder;

            _purchaseOrdersListView.ScrollToTop();
        }

        private void UnbindPurchaseOrdersListView()
        {
            _purchaseOrdersListView.AddButtonClick -= ViewModel.AddNewPurchaseOrder;
            _purchaseOrdersListView.Unbind();
        }

        private void InitializeSupplierInvoicesListView()
        {
            _supplierInvoicesListView =
                new RecyclerListView<SupplierInvoiceEntity, SupplierInvoiceListStatusView>(Context)
                {
                    BindListItem = (listItem, item) => { listItem.BoundEntity = item; },
                    ItemClickAction = (listItem) => { ViewModel.EditSupplierInvoice(listItem.BoundEntity); },
                    NoItemsHint = AppStrings.NoSupplierInvoices,
                    AddButtonText = AppStrings.AddNewSupplierInvoice
                };
        }

        private void BindSupplierInvoicesListView()
        {
            _supplierInvoicesListView.Bind();
            // Same pattern again, with items from Supplier.SupplierInvoices.
            _supplierInvoicesListView.Adapter.LegacyBindings.Add(nameof(RecyclerAdapter<SupplierInvoiceEntity,
                    SupplierInvoiceListStatusView>.Items),
                ViewModel.Supplier,
                nameof(SupplierEntity.SupplierInvoices),
                LegacyBindingMode.OneWay,
                null,
                null);
            _supplierInvoicesListView.LegacyBindings.Add(nameof(RecyclerListView<SupplierInvoiceEntity,
                SupplierInvoiceListStatusView>.ShowAddButton), ViewModel.Supplier, nameof(SupplierEntity.CanUpdate));
            _supplierInvoicesListView.LegacyBindings.Add(nameof(RecyclerListView<SupplierInvoiceEntity,
                    SupplierInvoiceListStatusView>.ShowNoItemsHintIfNoItems),
                ViewModel.Supplier,
                nameof(SupplierEntity.CanUpdate),
                LegacyBindingMode.OneWay,
                new InvertedBooleanConverter(),
                null);

            _supplierInvoicesListView.AddButtonClick += ViewModel.AddNewSupplierInvoice;

            _supplierInvoicesListView.ScrollToTop();
        }

        private void UnbindSupplierInvoicesListView()
        {
            _supplierInvoicesListView.AddButtonClick -= ViewModel.AddNewSupplierInvoice;
            _supplierInvoicesListView.Unbind();
        }

        private void SetActiveView(View view)
        {
            // Focus is cleared before the content holder swaps pages, so focus does not stay on a
            // field of the page being replaced.
            this.ClearCurrentFocus();
            _contentHolder.SetContentView(view);
        }

        private void ViewModel_ValidationFailed(object? sender, EventArgs e)
        {
            // Searches only the detail table's rows, in display order, for the first ListItemView
            // with HasErrors.
            var firstItemWithError = _supplierDetailTableView.Sections
                .SelectMany(section => section.Items)
                .OfType<ListItemView>()
                .FirstOrDefault(item => item.HasErrors);

            if (firstItemWithError == null)
                return;

            this.ClearCurrentFocus();

            // Switches the tab bar to the details page before scrolling to the row, so the error
            // can be reached even from another tab.
            _tabBar.SelectedValue = _supplierDetailTableView;
            _supplierDetailTableView.SmoothScrollToItem(firstItemWithError);
        }

        private void ViewModel_Saved(object? sender, EventArgs e)
        {
            // To update the visibility of the options button
            UpdateToolBarButtons();
        }

        protected override void OnSizeChanged(int w, int h, int oldw, int oldh)
        {
            // The base class runs first. A rotation changes the view's size, so the title is
            // re-evaluated here for portrait or landscape.
            base.OnSizeChanged(w, h, oldw, oldh);
            UpdateToolBarTitle();
        }

        protected override void OnShow()
        {
            // Only a selected page that is a ViewGroup gets the focus call; a null selection skips
            // it. base.OnShow runs afterwards in either case.
            if (_tabBar.SelectedValue is ViewGroup selectedView)
            {
                selectedView.RequestFocusBlockDescendants();
            }

            base.OnShow();
        }
    }
}
