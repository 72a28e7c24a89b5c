/*
 * BOM search screen. The toolbar has a search box and a back button, and on the right an add
 * button (only for roles with settings access) followed by a browse button, each tagged with an
 * automation ID. Searches await SearchForBOM, then show the no-items hint and invoke the callback.
 * That handler uses _listView, which is created in InitializeContent. Tapping a row stores it as
 * the view model's SelectedBOM and pops the screen.
 */
using System;
using Android.Content;
using Android.Views;
using Android.Widget;
using Android.OS;
using Android.Content.PM;
using Android.Util;
using Android.Runtime;
using System.Collections.Generic;
using Mellatra.Core.Extensions;

namespace JalneTia
{
    public class SelectBOMView : ToolBarContentView<SelectBOMViewModel>
    {
        private SearchView _searchView;
        private ListView _listView;

        public SelectBOMView(MainActivity mainActivity, SelectBOMViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.BOMs;

            // Search
            _searchView = new SearchView(Context, false);
            _searchView.Hint = AppStrings.SearchBOMs;
            _searchView.Search += async (s, e) => 
            {
                await ViewModel.SearchForBOM(e.SearchText);
                // The hint is turned on only after a search completes, so an empty list then shows
                // the not-found message.
                _listView.IsNoItemsHintVisible = true;
                e.Callback();
            };

            toolBar.AllowTitleViewToFillRemainingSpace = true;
            toolBar.TitleView = _searchView;

            // Back
            var buttonBack = new ToolBarButton(Context, SystemButtonType.Back, () =>
            {
                PopFromWorkspace(true);
            }).SetAutomationIdForView<ToolBarButton>("Back");
            toolBar.LeftView = buttonBack;

            // Option Buttons
            List<ToolBarButton> optionButtons = new List<ToolBarButton>();

            if (AppContext.Current.StaffMember.Role.CanAccessSettings)
            {
                //Add
                var buttonAdd = new ToolBarButton(Context, SystemButtonType.Add, () =>
                {
                    ViewModel.AddNewBOM();
                }).SetAutomationIdForView<ToolBarButton>("Add");

                optionButtons.Add(buttonAdd);
            }

            // Browse
            var buttonBrowse = new ToolBarButton(Context, SystemButtonType.List, () =>
            {
                // Focus leaves the search box before BrowseBOMs runs.
                _searchView.ClearFocus();
                ViewModel.BrowseBOMs();
            }).SetAutomationIdForView<ToolBarButton>("Browse");

            optionButtons.Add(buttonBrowse);

            toolBar.RightViews = optionButtons;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            _listView = new ListView(Context);
            _listView.NoItemsHint = AppStrings.BOMNotFound;
            _listView.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(BOMListItemView);
            };
            _listView.ItemClick += (s, e) =>
            {
                // The selection is stored before PopFromWorkspace, so it is already set on the
                // view model when the screen is removed.
                ViewModel.SelectedBOM = (BOMEntity)e.Item;
                PopFromWorkspace(true);
            };
            _listView.ItemsSource = ViewModel.BOMs;

            contentHolder.SetContentView(_listView);
        }

        protected override void OnShow()
        {
            _searchView.RequestFocus();
        }
    }
}
