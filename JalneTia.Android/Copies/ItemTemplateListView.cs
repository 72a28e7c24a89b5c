/*
 * Base screen for a searchable, paged list of item templates, driven by an
 * ItemTemplateListViewModel. The view model's Templates collection feeds the list. A search
 * reloads through RefreshTemplates, the show-next button pages through GetMoreTemplates, a row tap
 * calls EditTemplate and the floating action button calls AddNewTemplate. Subclasses supply only
 * PageTitle. Bindings to SearchText, IsLoadMoreVisible, HasLoadedFirstTime and NoItemsText keep
 * the search bar and list state in step with the view model.
 */
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public abstract class ItemTemplateListView<TViewModel, TTemplateType, TEntity, TTemplateDetailData> : ToolBarSearchViewListView<TViewModel>
        where TViewModel : ItemTemplateListViewModel<TTemplateType, TEntity, TTemplateDetailData>
    where TTemplateType : Entity, IItemTemplate
    where TEntity : Entity
    {
        #region Abstract
        protected abstract string PageTitle { get; }
        #endregion

        #region Override
        protected override bool UseFloatingActionButton
        {
            get
            {
                return true;
            }
        }
        #endregion        

        #region Constructor

        public ItemTemplateListView(MainActivity mainActivity, TViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        #endregion

        protected override async void RefreshList()
        {
            await ViewModel.RefreshTemplates();
        }

        #region Base Overrides

        /// <summary>
        /// The toolbar changes are made between SuspendLayout and ResumeLayout, so the two calls
        /// must stay paired. The back button pops this page with true.
        /// </summary>
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.SuspendLayout();

            toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Back, () => PopFromWorkspace(true));

            toolBar.Title = PageTitle;

            toolBar.ResumeLayout();
        }

        protected override void InitSearchBar()
        {
            // The callback ignores searchText and only calls RefreshTemplates. The text itself is
            // bound to the view model's SearchText in InitializeSearchViewToolBar.
            SearchViewToolBar = new SearchViewToolBar(Context, async searchText =>
            {
                await ViewModel.RefreshTemplates();

            })
            {
                LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, Resources.GetDimensionPixelSize(2131100056))
            };
        }

        protected override void InitializeSearchViewToolBar(SearchViewToolBar searchViewToolBar)
        {
            searchViewToolBar.Hint = AppStrings.FindTemplate;
            searchViewToolBar.Bindings.Add(nameof(searchViewToolBar.Text), ViewModel, nameof(ItemTemplateListViewModel<TTemplateType, TEntity, TTemplateDetailData>.SearchText));
        }

        protected override void InitializeListView(ListView listView)
        {
            listView.EnableClickThrottling = true;
            // This text is built once here, so a later change to PageSize won't update the label.
            // For example, a PageSize of 20 gives the ShowNext string followed by 20.
            listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
            listView.Bindings.Add(nameof(listView.IsRequestMoreItemsButtonVisible), ViewModel, nameof(ItemTemplateListViewModel<TTemplateType, TEntity, TTemplateDetailData>.IsLoadMoreVisible));

            listView.RequestMoreItems += async (s, e) =>
            {
                await ViewModel.GetMoreTemplates();

                // Called after the next page has been awaited, to tell the list that loading has
                // finished. A null callback is skipped.
                e.Callback?.Invoke();
            };

            listView.Bindings.Add(nameof(listView.IsNoItemsHintVisible), ViewModel, nameof(ItemTemplateListViewModel<TTemplateType, TEntity, TTemplateDetailData>.HasLoadedFirstTime));
            listView.Bindings.Add(nameof(listView.NoItemsHint), ViewModel, nameof(ItemTemplateListViewModel<TTemplateType, TEntity, TTemplateDetailData>.NoItemsText));

            listView.GetItemViewType += (s, e) =>
            {
                // Every row uses ItemTemplateListItemView, which casts its item to IItemTemplate.
                // The click handler below casts the same item to TTemplateType.
                e.ViewType = typeof(ItemTemplateListItemView);
            };

            listView.ItemClick += (sender, e) =>
            {
                ViewModel.EditTemplate((TTemplateType)e.Item);
            };

            listView.ItemsSource = ViewModel.Templates;
        }
        #endregion

        #region Floating Action Button
        protected override void InitializeFab()
        {
            base.InitializeFab();

            FloatingActionButton.Click += OnFloatingActionClicked;
        }

        /// <summary>
        /// This is a named method rather than a lambda so that OnUnbind can remove the same
        /// delegate with -=.
        /// </summary>
        private void OnFloatingActionClicked(object sender, System.EventArgs e)
        {
            ViewModel.AddNewTemplate();
        }
        #endregion

        protected override void OnUnbind()
        {
            FloatingActionButton.Click -= OnFloatingActionClicked;

            base.OnUnbind();
        }


        protected override void OnShow()
        {
            ViewModel.SendScreenData();
            
            base.OnShow();
        }
    }
}
