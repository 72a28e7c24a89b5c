/*
 * Extends the shared estimate line detail with a way to add a new billing rate.
 */
using System;
using System.Threading.Tasks;

namespace JalneTia
{
    public class LabourEstimateLineDetailViewModel : EstimateLineDetailBaseViewModel
    {
        #region Constructor

        public LabourEstimateLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        #endregion

        public async Task<bool> AddNewWorkType()
        {
            var result = await SettingsHelper.AddNewBillingRate(Workspace);
            // Only the first item of the helper's result is returned to the caller.
            var isSuccess = result.Item1;
            return isSuccess;
        }
    }
}
