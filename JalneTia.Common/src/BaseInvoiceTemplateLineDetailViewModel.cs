namespace JalneTia;

/// <summary>
/// Shared editor for a new template line of one kind: Done validates and reports true, Cancel
/// reports false so the caller reverts the line.
/// </summary>
public abstract class BaseInvoiceTemplateLineDetailViewModel : ViewModel
{
	private InvoiceTemplateLineEntity _invoiceTemplateLine;
	private Action<bool> _callback;

	protected BaseInvoiceTemplateLineDetailViewModel(IWorkspace workspace) : base(workspace)
	{
	}

	public InvoiceTemplateLineEntity InvoiceTemplateLine
	{
		get => _invoiceTemplateLine;
		private set => SetProperty(ref _invoiceTemplateLine, value);
	}

	public bool IsNew { get; set; }

	public string AmountLabelText => TaxHelper.GetAmountLabelText(_invoiceTemplateLine?.InvoiceTemplate?.TaxCalculationMethodId);

	public void Edit(InvoiceTemplateLineEntity invoiceTemplateLine, Action<bool> callback)
	{
		InvoiceTemplateLine = invoiceTemplateLine;
		_callback = callback;
		PushViewOnToWorkspace();
	}

	public void Done()
	{
		if (!Validator.Validate(InvoiceTemplateLine))
		{
			return;
		}

		InvoiceTemplateLine.InvoiceTemplate?.CalcTotals();
		PopViewFromWorkspace();
		_callback?.Invoke(true);
	}

	public void Cancel()
	{
		PopViewFromWorkspace();
		_callback?.Invoke(false);
	}

	protected override bool OnDismissViewRequested(object requestor)
	{
		return !InvoiceTemplateLine.IsAddedOrModified || Validator.Validate(InvoiceTemplateLine);
	}
}
