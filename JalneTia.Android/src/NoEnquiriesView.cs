/*
 * Empty-state panel for the enquiry list that fills its parent and shows one of two images, with a
 * matching title and description chosen by the list filter.
 */
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class NoEnquiriesView : FrameLayout
    {
        TextView _titleLabel;
        TextView _descriptionLabel;
        ImageView _toDoImageview;
        ImageView _doneImageview;

        public NoEnquiriesView(Context context) : base(context)
        {
            SetupView();
        }

        private void SetupView()
        {
            LayoutParameters = new ViewGroup.LayoutParams(LayoutParams.MatchParent, LayoutParams.MatchParent);
            // Inflated with no parent, then added as this frame's only child; the labels and
            // images are looked up inside that inflated view.
            var v = LoadLayout(Resource.Layout.control_no_enquiries);
            AddView(v);

            _titleLabel = v.FindViewById<TextView>(Resource.Id.titleLabel);
            _descriptionLabel = v.FindViewById<TextView>(Resource.Id.descriptionLabel);
            _toDoImageview = v.FindViewById<ImageView>(Resource.Id.toDoImageview);
            _doneImageview = v.FindViewById<ImageView>(Resource.Id.doneImageview);
        }

        private View LoadLayout(int resource)
        {
            return ((LayoutInflater)Context.GetSystemService(Context.LayoutInflaterService)).Inflate(resource, null);
        }

        /// <summary>
        /// Both images are hidden first so that only one is visible afterwards. The Done filter
        /// shows the done image and its texts; every other filter value falls through to the to-do
        /// image and the up-to-date texts.
        /// </summary>
        public void SetNoEnquiriesViewType(EnquiryListFilter listFilter)
        {
            _doneImageview.Visibility = ViewStates.Gone;
            _toDoImageview.Visibility = ViewStates.Gone;

            if (listFilter == EnquiryListFilter.Done)
            {
                _doneImageview.Visibility = ViewStates.Visible;
                _titleLabel.Text = AppStrings.YouHaveNoDoneEnquiries;
                _descriptionLabel.Text = AppStrings.YouCanMarkEnquiriesInToDo;
                return;
            }

            _toDoImageview.Visibility = ViewStates.Visible;
            _titleLabel.Text = AppStrings.YouAreAllUpToDate;
            _descriptionLabel.Text = AppStrings.YouHaveNoNewEnquiriesToManage;
        }
    }
}
