/*
 * Drives the editing of one invoice template line. New lines are created here with the next sort
 * order, quantity 1 and the template's default tax rate, then handed to a product, labour or misc
 * sub view model chosen by CostType 1, 2 or 3. Saved lines use this view model's own view. A false
 * result from a sub view model's callback leads to Cancel, which reverts the line and recalculates
 * the template's totals.
 */
namespace JalneTia;

public class InvoiceTemplateLineDetailViewModel : ViewModel
{
	private InvoiceTemplateLineEntity _invoiceTemplateLine;
	public InvoiceTemplateLineEntity InvoiceTemplateLine
	{
		get => _invoiceTemplateLine;
		private set => SetProperty(ref _invoiceTemplateLine, value);
	}

	public bool IsNew { get; private set; }

	/// <summary>
	/// The label follows the parent template's tax method: 1 gives tax exclusive, 2 tax inclusive,
	/// 3 no tax. Any other value, or a missing line or template, gives the plain label.
	/// </summary>
	public string AmountLabelText => _invoiceTemplateLine?.InvoiceTemplate?.TaxCalculationMethodId switch
	{
		1 => AppStrings.AmountTaxExclusive,
		2 => AppStrings.AmountTaxInclusive,
		3 => AppStrings.AmountNoTax,
		_ => AppStrings.Amount
	};

	public InvoiceTemplateLineDetailViewModel(IWorkspace workspace) : base(workspace)
	{
	}

	public void Edit(InvoiceTemplateLineEntity invoiceLine)
	{
		InvoiceTemplateLine = invoiceLine;

		// A line still in the Added state is routed by CostType, and a CostType outside 1 to 3
		// opens nothing. Saved lines are shown in this view model's own view.
		if (invoiceLine.EntityState == EntityState.Added)
		{
			switch (invoiceLine.CostType)
			{
				case 1:
					ShowProductInvoiceTemplateLineDetail();
					break;
				case 2:
					ShowLabourInvoiceTemplateLineDetail();
					break;
				case 3:
					ShowMiscInvoiceTemplateLineDetail();
					break;
			}
		}
		else
		{
			PushViewOnToWorkspace();
		}
	}

	public void AddNewProductLine(InvoiceTemplateEntity invoice)
	{
		IsNew = true;
		InvoiceTemplateLine = CreateNewInvoiceTemplateLine(invoice);
		InvoiceTemplateLine.CostType = 1;

		ShowProductInvoiceTemplateLineDetail();
	}

	private void ShowProductInvoiceTemplateLineDetail()
	{
		// A false result reverts the line through Cancel; a true result leaves the line as edited.
		new ProductInvoiceTemplateLineDetailViewModel(Workspace) { IsNew = IsNew }.Edit(InvoiceTemplateLine, result =>
		{
			if (result)
			{
				return;
			}

			Cancel();
		});
	}

	public void AddNewLabourLine(InvoiceTemplateEntity invoice)
	{
		IsNew = true;
		InvoiceTemplateLine = CreateNewInvoiceTemplateLine(invoice);
		InvoiceTemplateLine.CostType = 2;
		// Labour lines also start with the system's default work type.
		InvoiceTemplateLine.WorkType = AppContext.Current.SystemOptions.DefaultWorkType;

		ShowLabourInvoiceTemplateLineDetail();
	}

	private void ShowLabourInvoiceTemplateLineDetail()
	{
		new LabourInvoiceTemplateLineDetailViewModel(Workspace) { IsNew = IsNew }.Edit(InvoiceTemplateLine, result =>
		{
			if (result)
			{
				return;
			}

			Cancel();
		});
	}

	public void AddNewMiscLine(InvoiceTemplateEntity invoice)
	{
		IsNew = true;
		InvoiceTemplateLine = CreateNewInvoiceTemplateLine(invoice);
		InvoiceTemplateLine.CostType = 3;
		InvoiceTemplateLine.TaxRate = invoice.GetDefaultTaxRate();

		ShowMiscInvoiceTemplateLineDetail();
	}

	private void ShowMiscInvoiceTemplateLineDetail()
	{
		new MiscInvoiceTemplateLineDetailViewModel(Workspace) { IsNew = IsNew }.Edit(InvoiceTemplateLine, result =>
		{
			if (result)
			{
				return;
			}

			Cancel();
		});
	}

	private InvoiceTemplateLineEntity CreateNewInvoiceTemplateLine(InvoiceTemplateEntity invoiceTemplate)
	{
		var invoiceLine = new InvoiceTemplateLineEntity { Id = Guid.NewGuid() };
		MellatraDomainContext.Default.InvoiceTemplateLines.Add(invoiceLine);

		invoiceLine.InvoiceTemplate = invoiceTemplate;
		// The next sort order is one above the highest existing one: existing 1, 2 and 5 give 6.
		// With no lines, DefaultIfEmpty supplies the type's default, so the first line gets 1.
		invoiceLine.SortOrder = invoiceTemplate.InvoiceTemplateLines.Select(il => il.SortOrder).DefaultIfEmpty().Max() + 1;
		invoiceLine.Quantity = 1;
		invoiceLine.TaxRate = invoiceTemplate.GetDefaultTaxRate();
		// The template's collection-change notification is raised as soon as the line is linked.
		invoiceTemplate.RaisePropertyChanged(nameof(invoiceTemplate.InvoiceTemplateLines));

		return invoiceLine;
	}

	public void Done()
	{
		if (!Validator.Validate(InvoiceTemplateLine))
		{
			return;
		}

		PopViewFromWorkspace();
	}

	public void Cancel()
	{
		// The state and the parent are read before RevertEntity, and the parent is still needed
		// for CalcTotals afterwards.
		var addedEntity = InvoiceTemplateLine.EntityState == EntityState.Added;
		var invoice = InvoiceTemplateLine.InvoiceTemplate;

		MellatraDomainContext.Default.RevertEntity(InvoiceTemplateLine);
		invoice.CalcTotals();

		// The add paths and the Added branch of Edit never push this view model's view, so only a
		// previously saved line pops one.
		if (!addedEntity)
		{
			PopViewFromWorkspace();
		}
	}

	public void Delete()
	{
		var invoice = InvoiceTemplateLine.InvoiceTemplate;

		MellatraDomainContext.Default.InvoiceTemplateLines.Remove(InvoiceTemplateLine);
		invoice.CalcTotals();
		PopViewFromWorkspace();
	}

	/// <summary>
	/// Dismissal is allowed when the line is unchanged; otherwise only when it validates.
	/// </summary>
	protected override bool OnDismissViewRequested(object requestor)
	{
		return !InvoiceTemplateLine.IsAddedOrModified || Validator.Validate(InvoiceTemplateLine);
	}
}
