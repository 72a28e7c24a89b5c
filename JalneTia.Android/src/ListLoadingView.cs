using Android.Content;
using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// Load-more row at the end of a list: a centred caption, with a spinner on the right while
    /// IsLoading is set.
    /// </summary>
    public class ListLoadingView : ListTextView
    {
        private bool _isLoading;
        private global::Android.Widget.ProgressBar _progressBar;

        public ListLoadingView(Context context) : base(context)
        {
            Gravity = GravityFlags.Center;
        }

        public bool IsLoading
        {
            get { return _isLoading; }
            set
            {
                if (_isLoading == value)
                {
                    return;
                }

                _isLoading = value;
                _progressBar ??= new global::Android.Widget.ProgressBar(Context) { Indeterminate = true };
                RightAccessoryView = value ? _progressBar : null;
                RaisePropertyChanged(nameof(IsLoading));
            }
        }
    }
}
