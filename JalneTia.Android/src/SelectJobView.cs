/*
 * Lists jobs for selection using job selection rows.
 */
using Android.Content;
using Android.OS;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class SelectJobView : SelectItemView<JobEntity>
    {
        public SelectJobView(MainActivity mainActivity, SelectItemViewModel<JobEntity> viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new JobSelectionListItemView(Context);
        }

        /// <summary>
        /// Left empty so that the base binding, which casts rows to ListTickView, does not run for
        /// these rows.
        /// </summary>
        protected override void OnBindItemView(BindListItemEventArgs e)
        {
        }
    }
}
