/*
 * Moves data in both directions between invoices and invoice templates through the shared
 * MellatraDomainContext.Default. CreateNewInvoiceTemplate builds a template from system defaults
 * or, through CopyFromInvoice, from an invoice's header, lines, tax totals and, when the
 * ExtendedTemplates feature is on, notes with attachments. ApplyInvoiceTemplate goes the other
 * way, but only on an invoice still in the Added state: it clears the invoice's child lists, then
 * copies the template's header values, notes with attachments, and lines into new entities. Each
 * copied child gets a new Guid and is added to the context before its fields are set, and notes
 * and attachments are stamped with the current staff member and time.
 */
namespace JalneTia;

public static class InvoiceTemplateHelper
{
	#region Create

	/// <summary>
	/// Returns the new template already registered in the context; nothing is submitted here. When
	/// an invoice is passed, its values replace the system defaults.
	/// </summary>
	public static InvoiceTemplateEntity CreateNewInvoiceTemplate(string templateName, InvoiceEntity invoice = null)
	{
		// The template is added to the context before any field is set, and before CopyFromInvoice
		// links child rows to it.
		var invoiceTemplate = new InvoiceTemplateEntity { Id = Guid.NewGuid() };
		MellatraDomainContext.Default.InvoiceTemplates.Add(invoiceTemplate);

		invoiceTemplate.InvoiceName = templateName;

		if (invoice == null)
		{
			// Use default values from the system options if creating a new invoice template
			// Otherwise use values from existing invoice. These will get copied in the CopyFromInvoice method.
			invoiceTemplate.TaxCalculationMethodId = AppContext.Current.SystemOptions.DefaultTaxCalculationMethodId;
			invoiceTemplate.PriceGroup = AppContext.Current.SystemOptions.DefaultPriceGroup;
			invoiceTemplate.DocumentFormat = AppContext.Current.SystemOptions.DefaultDocumentFormat;
			// A template created here has no lines yet, so CalcTotals runs on the default values
			// only; the copy branch instead takes the totals straight from the invoice.
			invoiceTemplate.CalcTotals();
		}
		else
		{
			invoiceTemplate.CopyFromInvoice(invoice);
		}

		// CopyFromInvoice stamps CreatedBy and CreatedOn as well; this stamp covers the default
		// branch and, on the copy branch, overwrites that stamp with a fresh GetNow reading.
		invoiceTemplate.CreatedBy = AppContext.Current.StaffMember.FullName;
		invoiceTemplate.CreatedOn = AppContext.Current.GetNow();

		return invoiceTemplate;
	}
    #endregion

    #region Apply

    /// <summary>
    /// Rewrites an invoice in place from a template and returns whether it did so. Any state other
    /// than Added returns false with nothing changed. With keepJobConnection true the invoice's
    /// InvoiceJobs stay; with false they are removed along with the other child lists.
    /// </summary>
    public static bool ApplyInvoiceTemplate(this InvoiceEntity invoice, InvoiceTemplateEntity invoiceTemplate, bool keepJobConnection)
	{
		if (invoice.EntityState != EntityState.Added)
		{
			// Shouldn't really get this, but just in case
			return false;
		}

		// Clear down any existing child items
		ClearLists(invoice, keepJobConnection);

		// Clearing runs first, so the template's notes and lines replace what the invoice had
		// rather than join it. The description fields fall back to the invoice's own value when
		// the template's is null; the tax method always comes from the template.
		invoice.Description = invoiceTemplate.Description ?? invoice.Description;
		invoice.FormattedDescription = invoiceTemplate.FormattedDescription ?? invoice.FormattedDescription;
		invoice.TaxCalculationMethodId = invoiceTemplate.TaxCalculationMethodId;
		// PriceGroup is not taken from the template: an existing value is kept, and only a null
		// one gets the system default.
		invoice.PriceGroup ??= AppContext.Current.SystemOptions.DefaultPriceGroup;

		foreach (var templateNote in invoiceTemplate.InvoiceTemplateNotes)
		{
			AddInvoiceNote(invoice, templateNote);
		}

		// The change notification for each collection is raised once, after its loop, and only
		// when the template had at least one item of that kind.
		if (invoiceTemplate.InvoiceTemplateNotes?.Count() > 0)
		{
			invoice.RaisePropertyChanged(nameof(invoice.InvoiceNotes));
		}

		foreach (var templateLine in invoiceTemplate.InvoiceTemplateLines)
		{
			AddInvoiceLine(invoice, templateLine);
		}

		if (invoiceTemplate.InvoiceTemplateLines?.Count() > 0)
		{
			invoice.RaisePropertyChanged(nameof(invoice.InvoiceLines));
		}

		// Runs only after all notes and lines are in place.
		invoice.UpdateTotalItems();

		// The invoice type is set to Template as the last step.
		invoice.InvoiceTypeId = InvoiceType.Template;

		return true;
	}

    #region Add

    /// <summary>
    /// Creates one invoice note from a template note, plus one attachment for each template
    /// attachment. Each attachment is linked to both the invoice and the new note, carries both the
    /// raw Data and its Base64 form, and records the source attachment's Id in
    /// TemplateNoteAttachmentId.
    /// </summary>
    private static void AddInvoiceNote(InvoiceEntity invoice, InvoiceTemplateNoteEntity invoiceTemplateNote)
	{
		var invoiceNote = new InvoiceNoteEntity { Id = Guid.NewGuid() };
		MellatraDomainContext.Default.InvoiceNotes.Add(invoiceNote);

		invoiceNote.Parent = invoice;
		invoiceNote.Note = invoiceTemplateNote.Note;

		foreach (InvoiceTemplateNoteAttachmentEntity templateAttachment in invoiceTemplateNote.NoteAttachments)
		{
			var invoiceNoteAttachment = new InvoiceNoteAttachmentEntity { Id = Guid.NewGuid() };
			MellatraDomainContext.Default.InvoiceNoteAttachments.Add(invoiceNoteAttachment);

			invoiceNoteAttachment.Invoice = invoice;
			invoiceNoteAttachment.InvoiceNote = invoiceNote;

			invoiceNoteAttachment.Data = templateAttachment.Data;
			invoiceNoteAttachment.FileName = templateAttachment.FileName;
			invoiceNoteAttachment.FileSize = templateAttachment.FileSize;
			invoiceNoteAttachment.TemplateNoteAttachmentId = templateAttachment.Id;
			invoiceNoteAttachment.DataBase64String = templateAttachment.DataBase64String;

			invoiceNoteAttachment.CreatedBy = AppContext.Current.StaffMember.FullName;
			invoiceNoteAttachment.CreatedOn = AppContext.Current.GetNow();
		}

		invoiceNote.CreatedBy = AppContext.Current.StaffMember.FullName;
		invoiceNote.CreatedOn = AppContext.Current.GetNow();
	}

	/// <summary>
	/// Copies a template line into a new invoice line field by field, including the stored Amount
	/// and DiscountAmount and the template's SortOrder, so the line order carries over.
	/// </summary>
	private static void AddInvoiceLine(InvoiceEntity invoice, InvoiceTemplateLineEntity invoiceTemplateLine)
	{
		var invoiceLine = new InvoiceLineEntity { Id = Guid.NewGuid() };
		MellatraDomainContext.Default.InvoiceLines.Add(invoiceLine);

		// InCopyOperation stays true through every assignment and through CalcTotals, and is
		// cleared only at the end; any new copied field belongs between these two points.
		invoiceLine.InCopyOperation = true;

		invoiceLine.Invoice = invoice;
		invoiceLine.Description = invoiceTemplateLine.Description;
		invoiceLine.CostType = invoiceTemplateLine.CostType;
		invoiceLine.UnitPrice = invoiceTemplateLine.UnitPrice;
		invoiceLine.UnitDiscount = invoiceTemplateLine.UnitDiscount;
		invoiceLine.Quantity = invoiceTemplateLine.Quantity;
		invoiceLine.DiscountPercentage = invoiceTemplateLine.DiscountPercentage;
		invoiceLine.TaxRateDescription = invoiceTemplateLine.TaxRateDescription;
		invoiceLine.TaxRatePercentage = invoiceTemplateLine.TaxRatePercentage;
		invoiceLine.Amount = invoiceTemplateLine.Amount;
		invoiceLine.DiscountAmount = invoiceTemplateLine.DiscountAmount;
		invoiceLine.AccountingCode = invoiceTemplateLine.AccountingCode;
		invoiceLine.ProductId = invoiceTemplateLine.ProductId;
		invoiceLine.WorkTypeId = invoiceTemplateLine.WorkTypeId;
		invoiceLine.SortOrder = invoiceTemplateLine.SortOrder;

		invoiceLine.CalcTotals();

		invoiceLine.InCopyOperation = false;
	}
    #endregion

    #region Remove

    /// <summary>
    /// Removes each child row of the invoice from its entity set in the context, keeping
    /// InvoiceJobs when keepJobConnection is true. It then calls CalcTotals on the emptied invoice.
    /// </summary>
    private static void ClearLists(InvoiceEntity invoice, bool keepJobConnection)
	{
		invoice.InvoiceLines.ForEach(il => MellatraDomainContext.Default.InvoiceLines.Remove(il));
		invoice.InvoiceTaxTotals.ForEach(itt => MellatraDomainContext.Default.InvoiceTaxTotals.Remove(itt));
		invoice.InvoicePayments.ForEach(ip => MellatraDomainContext.Default.InvoicePayments.Remove(ip));
		invoice.InvoiceNotes.ForEach(note => MellatraDomainContext.Default.InvoiceNotes.Remove(note));
		invoice.InvoiceNoteAttachments.ForEach(ina => MellatraDomainContext.Default.InvoiceNoteAttachments.Remove(ina));
		if (!keepJobConnection)
		{
			invoice.InvoiceJobs.ForEach(ij => MellatraDomainContext.Default.InvoiceJobs.Remove(ij));
		}

		invoice.CalcTotals();
	}
    #endregion

    #endregion

    #region Copy

    /// <summary>
    /// Totals (Discount, Tax, SubTotal, Total) are copied as stored, not recalculated, and
    /// PriceGroup and DocumentFormat fall back to the system defaults when the invoice has none.
    /// Lines and tax totals are always copied, notes only while ExtendedTemplates is on. Children
    /// are only added here; nothing removes children the template already has.
    /// </summary>
    public static void CopyFromInvoice(this InvoiceTemplateEntity invoiceTemplate, InvoiceEntity invoice)
	{
		invoiceTemplate.Description = invoice.Description;
		invoiceTemplate.FormattedDescription = invoice.FormattedDescription;
		invoiceTemplate.Discount = invoice.Discount;
		invoiceTemplate.Tax = invoice.Tax;
		invoiceTemplate.SubTotal = invoice.SubTotal;
		invoiceTemplate.Total = invoice.Total;
		invoiceTemplate.IsTaxExempt = invoice.IsTaxExempt;
		invoiceTemplate.PriceGroup = invoice.PriceGroup ?? AppContext.Current.SystemOptions.DefaultPriceGroup;
		invoiceTemplate.DocumentFormat = invoice.DocumentFormat ?? AppContext.Current.SystemOptions.DefaultDocumentFormat;
		invoiceTemplate.TaxCalculationMethodId = invoice.TaxCalculationMethodId;

		if (AppSettings.IsFeatureEnabled(Feature.ExtendedTemplates))
		{
			CopyInvoiceNotes(invoiceTemplate, invoice);
		}

		CopyInvoiceLines(invoiceTemplate, invoice);

		CopyInvoiceTaxTotals(invoiceTemplate, invoice);

		invoiceTemplate.CreatedBy = AppContext.Current.StaffMember.FullName;
		invoiceTemplate.CreatedOn = AppContext.Current.GetNow();
	}

	private static void CopyInvoiceTaxTotals(InvoiceTemplateEntity invoiceTemplate, InvoiceEntity invoice)
	{
		foreach (var invoiceTaxTotal in invoice.InvoiceTaxTotals)
		{
			AddNewInvoiceTemplateTaxTotal(invoiceTemplate, invoiceTaxTotal);
		}
	}

	private static void CopyInvoiceLines(InvoiceTemplateEntity invoiceTemplate, InvoiceEntity invoice)
	{
		foreach (var invoiceLine in invoice.InvoiceLines)
		{
			AddNewInvoiceTemplateLine(invoiceTemplate, invoiceLine);
		}
	}

	private static void CopyInvoiceNotes(InvoiceTemplateEntity invoiceTemplate, InvoiceEntity invoice)
	{
		foreach (var invoiceNote in invoice.InvoiceNotes)
		{
			AddInvoiceTemplateNote(invoiceTemplate, invoiceNote);
		}
	}

	/// <summary>
	/// Copies an invoice note into a template note in the same way as AddInvoiceNote, in the other
	/// direction. Each attachment is linked to the template and to the new template note; no Id of
	/// the source attachment is stored.
	/// </summary>
	private static void AddInvoiceTemplateNote(InvoiceTemplateEntity invoiceTemplate, InvoiceNoteEntity invoiceNote)
	{
		var invoiceTemplateNote = new InvoiceTemplateNoteEntity { Id = Guid.NewGuid() };
		MellatraDomainContext.Default.InvoiceTemplateNotes.Add(invoiceTemplateNote);

		invoiceTemplateNote.Parent = invoiceTemplate;
		invoiceTemplateNote.Note = invoiceNote.Note;

		foreach (InvoiceNoteAttachmentEntity invoiceNoteAttachment in invoiceNote.NoteAttachments)
		{
			var invoiceTemplateNoteAttachment = new InvoiceTemplateNoteAttachmentEntity { Id = Guid.NewGuid() };
			MellatraDomainContext.Default.InvoiceTemplateNoteAttachments.Add(invoiceTemplateNoteAttachment);

			invoiceTemplateNoteAttachment.InvoiceTemplate = invoiceTemplate;
			invoiceTemplateNoteAttachment.InvoiceTemplateNote = invoiceTemplateNote;

			invoiceTemplateNoteAttachment.Data = invoiceNoteAttachment.Data;
			invoiceTemplateNoteAttachment.FileName = invoiceNoteAttachment.FileName;
			invoiceTemplateNoteAttachment.FileSize = invoiceNoteAttachment.FileSize;
			invoiceTemplateNoteAttachment.DataBase64String = invoiceNoteAttachment.DataBase64String;

			invoiceTemplateNoteAttachment.CreatedBy = AppContext.Current.StaffMember.FullName;
			invoiceTemplateNoteAttachment.CreatedOn = AppContext.Current.GetNow();
		}

		invoiceTemplateNote.CreatedBy = AppContext.Current.StaffMember.FullName;
		invoiceTemplateNote.CreatedOn = AppContext.Current.GetNow();
	}

	/// <summary>
	/// This works out the line's own totals each time a line is copied, as AddInvoiceLine does.
	/// </summary>
	private static void AddNewInvoiceTemplateLine(InvoiceTemplateEntity invoiceTemplate, InvoiceLineEntity invoiceLine)
	{
		var invoiceTemplateLine = new InvoiceTemplateLineEntity { Id = Guid.NewGuid() };
		MellatraDomainContext.Default.InvoiceTemplateLines.Add(invoiceTemplateLine);

		invoiceTemplateLine.InCopyOperation = true;

		invoiceTemplateLine.InvoiceTemplate = invoiceTemplate;
		invoiceTemplateLine.Description = invoiceLine.Description;
		invoiceTemplateLine.CostType = invoiceLine.CostType;
		invoiceTemplateLine.UnitPrice = invoiceLine.UnitPrice;
		invoiceTemplateLine.UnitDiscount = invoiceLine.UnitDiscount;
		invoiceTemplateLine.Quantity = invoiceLine.Quantity;
		invoiceTemplateLine.DiscountPercentage = invoiceLine.DiscountPercentage;
		invoiceTemplateLine.TaxRateDescription = invoiceLine.TaxRateDescription;
		invoiceTemplateLine.TaxRatePercentage = invoiceLine.TaxRatePercentage;
		invoiceTemplateLine.Amount = invoiceLine.Amount;
		invoiceTemplateLine.DiscountAmount = invoiceLine.DiscountAmount;
		invoiceTemplateLine.AccountingCode = invoiceLine.AccountingCode;
		invoiceTemplateLine.ProductId = invoiceLine.ProductId;
		invoiceTemplateLine.WorkTypeId = invoiceLine.WorkTypeId;
		invoiceTemplateLine.SortOrder = invoiceLine.SortOrder;

		invoiceTemplateLine.CalcTotals();

		invoiceTemplateLine.InCopyOperation = false;
	}

	/// <summary>
	/// Copies Amount, Description, Rate and Total as stored; there is no recalculation and no
	/// creation stamp.
	/// </summary>
	private static void AddNewInvoiceTemplateTaxTotal(InvoiceTemplateEntity invoiceTemplate, InvoiceTaxTotalEntity invoiceTaxTotal)
	{
		var invoiceTemplateTaxTotal = new InvoiceTemplateTaxTotalEntity { Id = Guid.NewGuid() };
		MellatraDomainContext.Default.InvoiceTemplateTaxTotals.Add(invoiceTemplateTaxTotal);

		invoiceTemplateTaxTotal.InvoiceTemplate = invoiceTemplate;
		invoiceTemplateTaxTotal.Amount = invoiceTaxTotal.Amount;
		invoiceTemplateTaxTotal.Description = invoiceTaxTotal.Description;
		invoiceTemplateTaxTotal.Rate = invoiceTaxTotal.Rate;
		invoiceTemplateTaxTotal.Total = invoiceTaxTotal.Total;
	}
    #endregion
}
