namespace JalneTia
{
    /// <summary>
    /// Read-only details of one occurrence of a recurring job, shown from the scheduler; nothing on
    /// it can be edited, so it only opens and closes.
    /// </summary>
    public class RecurringJobOccurrenceDetailViewModel : ViewModel
    {
        private RecurringJobOccurrence _recurringJobOccurrence;

        public RecurringJobOccurrence RecurringJobOccurrence
        {
            get => _recurringJobOccurrence;
            private set => SetProperty(ref _recurringJobOccurrence, value);
        }

        public void View(RecurringJobOccurrence recurringJobOccurrence)
        {
            RecurringJobOccurrence = recurringJobOccurrence;
            PresentModalView(TransitionAnimation.Slide);
        }

        public void Close()
        {
            DismissModalView(TransitionAnimation.Slide);
        }
    }
}
