/*
 * A searchable job picker that builds each row as a JobListStatusView. Its empty binding override
 * means the base class's display-member text binding is never applied to these rows.
 */
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class SearchForJobView : SearchableSelectItemView<JobEntity>
    {
        public SearchForJobView(MainActivity mainActivity, SearchableSelectItemViewModel<JobEntity> viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void OnGetItemView(GetListItemEventArgs e)
        {
            e.View = new JobListStatusView(Context);
        }

        protected override void OnBindItemView(BindListItemEventArgs e)
        {
        }
    }
}
