/*
 * Base screen for a searchable, paged list of item templates; subclasses supply only the page
 * title. The overridden hooks set up a back button and title on the toolbar, a search bar whose
 * text is bound to the view model's SearchText, and a list bound to the view model's Templates
 * collection and its paging and empty-state flags. Searching, refreshing and requesting more items
 * call into the view model, which loads the templates. Tapping a row edits that template, and the
 * floating action button adds a new one. The button's click handler is attached in InitializeFab
 * and removed in OnUnbind.
 */
using System;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Views.InputMethods;
using Mellatra.Core;
using JalneTia;
using JalneTia.Common;

namespace JalneTia
{
    /// <remarks />
    public abstract class ItemTemplateListView<TViewModel, TTemplateType, TEntity, TTemplateDetailData> : ToolBarSearchViewListView<TViewModel>
        where TViewModel : ItemTemplateListViewModel<TTemplateType, TEntity, TTemplateDetailData>
        where TTemplateType : Entity, IItemTemplate
        where TEntity : Entity
    {
        /// <remarks />
        protected abstract string PageTitle { get; }

        /// <remarks />
        protected override bool UseFloatingActionButton
        {
            get { return true; }
        }

        /// <remarks />
        public ItemTemplateListView(MainActivity mainActivity, TViewModel viewModel): base(mainActivity, viewModel)
        {
        }

        /// <remarks />
        protected override async void RefreshList()
        {
            // This is async void, so the caller gets no task to wait on while the templates
            // refresh.
            await ViewModel.RefreshTemplates();
        }

        /// <remarks />
        protected override void InitializeToolBar(ToolBar toolBar)
        {
            // The back button and title are set between SuspendLayout and ResumeLayout, and
            // ResumeLayout runs once both are in place.
            toolBar.SuspendLayout();
            toolBar.LeftView = new ToolBarButton(Context, SystemButtonType.Back, () => ViewModel.CloseView(TransitionAnimation.Slide));
            toolBar.Title = this.PageTitle;
            toolBar.ResumeLayout();
        }

        /// <remarks />
        protected override void InitSearchBar()
        {
            // The callback ignores the text it receives because RefreshTemplates takes no
            // argument; the search text reaches the view model through the Text binding to
            // SearchText that InitializeSearchViewToolBar adds.
            this.SearchViewToolBar = new SearchViewToolBar(Context, async (searchText) => { await ViewModel.RefreshTemplates(); })
            {
                LayoutParameters = new Android.Views.ViewGroup.LayoutParams(Android.Views.ViewGroup.LayoutParams.MatchParent,
                                                                            Resources.GetDimensionPixelSize(Resource.Dimension.toolbarNormalHeight))
            };
        }

        /// <remarks />
        protected override void InitializeSearchViewToolBar(SearchViewToolBar searchViewToolBar)
        {
            searchViewToolBar.Hint = AppStrings.FindTemplate;
            searchViewToolBar.LegacyBindings.Add(nameof(SearchViewToolBar.Text), ViewModel, nameof(ViewModel.SearchText));
        }

        /// <remarks />
        protected override void InitializeListView(ListView listView)
        {
            listView.EnableClickThrottling = true;
            // The label ends with the page size. For example, a PageSize of 20 gives the ShowNext
            // text followed by " 20".
            listView.RequestMoreItemsButtonText = $"{AppStrings.ShowNext} {ViewModel.PageSize}";
            listView.LegacyBindings.Add("IsRequestMoreItemsButtonVisible", ViewModel, nameof(ViewModel.IsLoadMoreVisible));
            listView.RequestMoreItems += async (s, e) =>
            {
                await ViewModel.GetMoreTemplates();
                // The callback, when one is supplied, runs only after GetMoreTemplates has
                // completed.
                e.Callback?.Invoke();
            };
            listView.LegacyBindings.Add("IsNoItemsHintVisible", ViewModel, nameof(ViewModel.HasLoadedFirstTime));
            listView.LegacyBindings.Add("NoItemsHint", ViewModel, nameof(ViewModel.NoItemsText));
            listView.GetItemViewType += (s, e) =>
            {
                // Every row uses ItemTemplateListItemView, whatever the item.
                e.ViewType = typeof(ItemTemplateListItemView);
            };
            listView.ItemClick += (sender, e) =>
            {
                // Each clicked item is cast to TTemplateType, so Templates must hold only that
                // type.
                ViewModel.EditTemplate((TTemplateType)e.Item);
            };
            listView.ItemsSource = ViewModel.Templates;
        }

        /// <remarks />
        protected override void InitializeFab()
        {
            base.InitializeFab();

            FloatingActionButton.Click += OnFloatingActionClicked;
        }

        private void OnFloatingActionClicked(object sender, EventArgs e)
        {
            this.ViewModel.AddNewTemplate();
        }

        protected override void OnUnbind()
        {
            // This removes the handler that InitializeFab attached, so it does not stay on the
            // button after unbinding.
            this.FloatingActionButton.Click -= OnFloatingActionClicked;

            base.OnUnbind();
        }
    }

}
