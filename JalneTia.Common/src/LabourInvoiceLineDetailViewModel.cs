/*
 * Edits a labour invoice line and can add a billing rate, which then becomes the line's work type.
 */
using System.Threading.Tasks;

namespace JalneTia
{
    public class LabourInvoiceLineDetailViewModel : InvoiceLineDetailBaseViewModel
    {
        public LabourInvoiceLineDetailViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public async Task<bool> AddNewWorkType()
        {
            var (edited, workType) = await SettingsHelper.AddNewBillingRate(Workspace);
            // Without an edit or a returned rate, the work type stays as it was.
            if (edited && workType != null)
                InvoiceLine.WorkType = workType;
            return edited;
        }
    }
}
