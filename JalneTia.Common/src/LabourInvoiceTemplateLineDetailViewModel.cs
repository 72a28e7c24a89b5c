/*
 * Labour line editor that can add a new work type through the billing-rate flow, passing back only
 * whether anything was edited.
 */
namespace JalneTia;

public class LabourInvoiceTemplateLineDetailViewModel : BaseInvoiceTemplateLineDetailViewModel
{
	public LabourInvoiceTemplateLineDetailViewModel(IWorkspace workspace) : base(workspace)
	{
	}

	public async Task<bool> AddNewWorkType()
	{
		var (edited, _) = await SettingsHelper.AddNewBillingRate(Workspace);
		return edited;
	}
}
