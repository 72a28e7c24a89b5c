/*
 * Shows a date-range picker on the workspace and reports the outcome through the callback passed
 * to SelectDateRange, which starts each use with a fresh DateRange. Done passes true and the
 * edited range; Cancel passes false and null.
 */
using System;

namespace JalneTia
{
    public class SelectDateRangeViewModel : ViewModel
    {
        private Action<bool, DateRange> _callback;

        private DateRange _dateRange;

        public DateRange DateRange
        {
            get { return _dateRange; }
            private set { SetProperty(ref _dateRange, value); }
        }

        public SelectDateRangeViewModel(IWorkspace workspace)
            : base(workspace)
        {
        }


        public void SelectDateRange(Action<bool, DateRange> callback)
        {
            _callback = callback;
            this.DateRange = new DateRange();

            PushViewOnToWorkspace();
        }

        public void Done()
        {
            // Done pops without animation, while Cancel uses the default transition.
            PopViewFromWorkspace(TransitionAnimation.None);
            _callback.Invoke(true, this.DateRange);
        }

        public void Cancel()
        {
            PopViewFromWorkspace();
            _callback.Invoke(false, null);
        }
    }
}
