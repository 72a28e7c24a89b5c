/*
 * Lists the view model's companies as CompanyInfoListItemView rows under a toolbar titled with the
 * view model's caption. Tapping a row passes its CompanyInfo to SelectCompany, and the cancel
 * button calls Cancel.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalneTia.Framework.Controls;

namespace JalneTia
{
	public class SelectCompanyView : ToolBarContentView<SelectCompanyViewModel>
	{
		public SelectCompanyView (MainActivity mainActivity, SelectCompanyViewModel viewModel) : base (mainActivity, viewModel)
		{

		}

        protected override void InitializeToolBar (ToolBar toolBar)
        {
            toolBar.Title = ViewModel.Caption;

            ToolBarButton cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, delegate
            {
                ViewModel.Cancel();
            });
            toolBar.LeftView = cancelButton;
        }

        protected override void InitializeContent(ContentHolder contentHolder)
        {
            var listView = new ListView(Context);
            // Every row uses the same item view type.
            listView.GetItemViewType += (s, e) => e.ViewType = typeof(CompanyInfoListItemView);
            // The tapped item is cast to CompanyInfo, so Companies must hold CompanyInfo items.
            listView.ItemClick += (s, e) => ViewModel.SelectCompany((CompanyInfo)e.Item);
            listView.ItemsSource = ViewModel.Companies;

            contentHolder.SetContentView(listView);
        }

        protected override void OnShow ()
        {
            ViewModel.SendScreenData();
            base.OnShow();
        }
	}
}
