namespace JalneTia;

/// <summary>
/// Detail screen for one invoice template: loads it, opens its lines and notes, and cancels or
/// deletes it together with everything tied to it by InvoiceTemplateId.
/// </summary>
public class InvoiceTemplateDetailViewModel : ItemTemplateDetailViewModel<InvoiceTemplateEntity, InvoiceEntity>
{
	public InvoiceTemplateDetailViewModel(IWorkspace workspace, InvoiceEntity parent, FastObservableCollection<InvoiceTemplateEntity> list = null)
		: base(workspace, parent, list)
	{
	}

	public virtual bool PopViewFromWorkspaceWhenDone => true;

	public TaxCalculationMethod[] TaxCalculationMethods => TaxCalculationMethod.All;

	/// <summary>
	/// Returns false when the session dropped to a login screen or the template is gone.
	/// </summary>
	protected override async Task<bool> GetTemplateDetail(InvoiceTemplateEntity invoiceTemplate)
	{
		ShowBusyIndicator();
		var data = await TemplatesRequests.GetInvoiceTemplateData(invoiceTemplate);
		HideBusyIndicator();

		if (AppContext.Current.ViewModelStack.IsLoginTypeViewModelOnTop())
		{
			return false;
		}

		if (data == null)
		{
			await AlertAsync(string.Format(AppStrings.ObjectDeletedError,
				string.Format(AppStrings.ItemTemplate, TemplateHelpers.TemplateType(typeof(InvoiceTemplateEntity)))));
			EndLoadingAnalytics();
			return false;
		}

		data.AttachToDomainContext(MellatraDomainContext.Default);
		EndLoadingAnalytics();
		return true;
	}

	/// <summary>
	/// A new template leaves the list and always closes; edits of either kind are reverted.
	/// </summary>
	public void Cancel()
	{
		var isAdd = Template.EntityState == EntityState.Added;
		if (isAdd)
		{
			TemplateList?.Remove(Template);
		}

		MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());
		if (PopViewFromWorkspaceWhenDone || isAdd)
		{
			CloseView(TransitionAnimation.Slide);
		}

		RaiseCancelled();
	}

	public void AddNewLineItem()
	{
		var lineViewModel = new InvoiceTemplateLineDetailViewModel(CurrentWorkspace);
		var items = new ActionSheetItems(CurrentWorkspace);
		items.Add(AppStrings.Product, () => lineViewModel.AddNewProductLine(Template), ActionSheetButtonType.Other);
		items.Add(AppStrings.Labour, () => lineViewModel.AddNewLabourLine(Template), ActionSheetButtonType.Other);
		items.Add(AppStrings.Misc, () => lineViewModel.AddNewMiscLine(Template), ActionSheetButtonType.Other);
		items.PresentActionSheet();
	}

	public void EditInvoiceTemplateLine(InvoiceTemplateLineEntity invoiceTemplateLine)
	{
		new InvoiceTemplateLineDetailViewModel(CurrentWorkspace).Edit(invoiceTemplateLine);
	}

	public void AddNewInvoiceTemplateNote()
	{
		new InvoiceTemplateNoteDetailViewModel(CurrentWorkspace).AddNew(Template);
	}

	public void EditInvoiceTemplateNote(InvoiceTemplateNoteEntity invoiceTemplateNote)
	{
		new InvoiceTemplateNoteDetailViewModel(CurrentWorkspace).Edit(invoiceTemplateNote);
	}

	/// <summary>
	/// Children are removed first so one forced save deletes the template with everything that
	/// references it.
	/// </summary>
	protected override async Task DoDelete()
	{
		var context = MellatraDomainContext.Default;
		Template.InvoiceTemplateLines.ToList().ForEach(e => context.InvoiceTemplateLines.Remove(e));
		Template.InvoiceTemplateTaxTotals.ToList().ForEach(e => context.InvoiceTemplateTaxTotals.Remove(e));
		Template.InvoiceTemplateNoteAttachments.ToList().ForEach(e => context.InvoiceTemplateNoteAttachments.Remove(e));
		Template.InvoiceTemplateNotes.ToList().ForEach(e => context.InvoiceTemplateNotes.Remove(e));
		context.InvoiceTemplates.Remove(Template);
		TemplateList?.Remove(Template);

		if (await DoSave(true))
		{
			RaiseDeleted();
		}
	}

	protected override IEnumerable<Entity> GetEntitiesToSave()
	{
		return MellatraDomainContext.Default.GetRelatedDirtyEntities(Template, "InvoiceTemplateId");
	}
}
