using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    /// <summary>
    /// Lists estimates for selection. Multi-select uses selection rows; single-select uses status
    /// rows, which get their estimate assigned here.
    /// </summary>
    public class SelectEstimateView : SelectItemView<EstimateEntity>
    {
        public SelectEstimateView(MainActivity mainActivity, SelectItemViewModel<EstimateEntity> viewModel) : base(mainActivity, viewModel)
        {
        }

        /// <summary>
        /// The view type depends on AllowMultiSelect, so rows stay one kind for the life of the
        /// list.
        /// </summary>
        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            if (ViewModel.AllowMultiSelect)
            {
                e.View = new EstimateSelectionListItemView(Context);
            }
            else
            {
                e.View = new EstimateListStatusView(Context);
            }
        }

        /// <summary>
        /// Replaces the base binding entirely. Only status rows get an estimate here; selection
        /// rows and items that are not an ItemSelection are left unbound by this method.
        /// </summary>
        protected override void OnBindItemView(BindListItemEventArgs e)
        {
            var view = e.View as EstimateListStatusView;
            if (view == null)
            {
                return;
            }

            var itemSelection = e.Item as ItemSelection<EstimateEntity>;
            if (itemSelection == null)
            {
                return;
            }

            view.BoundEntity = itemSelection.Item;
        }
    }
}
