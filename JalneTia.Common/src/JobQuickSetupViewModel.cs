namespace JalneTia
{
    /// <summary>
    /// Job creation flow that reports the saved job back through a callback, for screens such as
    /// a schedule item that need a job on the spot.
    /// </summary>
    public class JobQuickSetupViewModel : JobDetailViewModel
    {
        private Action<JobEntity> _callback;

        public JobQuickSetupViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public async void AddNew(Action<JobEntity> callback)
        {
            _callback = callback;
            await AddNew();
        }

        public override async void Save()
        {
            if (!await Save(true, AppStrings.SaveComplete))
                return;

            _callback?.Invoke(Job);
        }
    }
}
