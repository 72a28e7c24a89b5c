/*
 * Lists invoice templates page by page, filtered by the current search text, and opens the invoice
 * template detail view to edit one.
 */
namespace JalneTia;

public class InvoiceTemplateListViewModel : ItemTemplateListViewModel<InvoiceTemplateEntity, InvoiceEntity, InvoiceTemplateDetailData>
{
	public InvoiceTemplateListViewModel(IWorkspace workspace, IWorkspace detailWorkspace = null) : base(workspace, detailWorkspace)
	{
	}

	/// <summary>
	/// Returns whether the request gave a result; a null result leaves the loaded templates as they
	/// were. Analytics loading is ended on both outcomes.
	/// </summary>
	protected override async Task<bool> GetTemplates(bool clear, bool showBusyIndicator)
	{
		if (showBusyIndicator)
		{
			ShowBusyIndicator(AppStrings.LoadingTemplates);
		}

		var result = await TemplatesRequests.GetInvoiceTemplates(SearchText, PageIndex);

		if (result != null)
		{
			LoadTemplates(result, clear);
		}

		if (showBusyIndicator)
		{
			HideBusyIndicator();
		}

		EndLoadingAnalytics();

		return result != null;
	}

	public override async Task EditTemplate(InvoiceTemplateEntity template)
	{
		// On a tablet with a detail workspace, the detail opens there, and cancelling it clears
		// the list selection.
		var vm = new InvoiceTemplateDetailViewModel(IsTablet && DetailWorkspace != null ? DetailWorkspace : Workspace, null, Templates);
		if (IsTablet)
		{
			vm.Cancelled += (sender, _) => { SelectedTemplate = null; };
		}

		await vm.Edit(template);
	}
}
