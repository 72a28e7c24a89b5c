/*
 * Misc line editor that adds nothing to the shared line editor base.
 */
namespace JalneTia;

public class MiscInvoiceTemplateLineDetailViewModel : BaseInvoiceTemplateLineDetailViewModel
{
	public MiscInvoiceTemplateLineDetailViewModel(IWorkspace workspace) : base(workspace)
	{
	}
}
