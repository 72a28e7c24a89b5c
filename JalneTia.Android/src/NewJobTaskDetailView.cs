namespace JalneTia
{
    /// <summary>
    /// Task detail opened as a modal to add a task to a job from an appointment.
    /// </summary>
    public class NewJobTaskDetailView : JobTaskDetailView
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the <see cref="NewJobTaskDetailView"/> class.
        /// </summary>
        /// <param name="mainActivity">Main activity</param>
        /// <param name="viewModel">View model</param>
        public NewJobTaskDetailView(MainActivity mainActivity, NewJobTaskDetailViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        #endregion
    }
}
