/*
 * Company picker that lists the view model's Companies, one CompanyInfoListItemView per row, under
 * the view model's caption. Both cancel and a row tap go to the view model, with SelectCompany
 * receiving the tapped CompanyInfo; this view never pops itself.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using JalneTia.Common.Application.Company.Models;

namespace JalneTia
{
    public class SelectCompanyView : ToolBarContentView<SelectCompanyViewModel>
    {
        public SelectCompanyView(MainActivity mainActivity, SelectCompanyViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = ViewModel.Caption;

            // Cancel
            ToolBarButton buttonCancel = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
            {
                ViewModel.Cancel();
            });
            toolBar.LeftView = buttonCancel;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            ListView listView = new ListView(Context);
            listView.GetItemViewType += (s, e) =>
            {
                e.ViewType = typeof(CompanyInfoListItemView);
            };
            listView.ItemClick += (s, e) =>
            {
                // The item is cast to CompanyInfo, so Companies must hold CompanyInfo values.
                ViewModel.SelectCompany((CompanyInfo)e.Item);
            };
            listView.ItemsSource = ViewModel.Companies;

            contentHolder.SetContentView(listView);
        }
    }
}
