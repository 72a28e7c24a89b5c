/*
 * Fills bracketed placeholders in an email template with values from company settings, the sending
 * staff member and one business record. TranslatePlaceHolders runs the company pass, then the
 * sender pass, then one pass chosen by the record's runtime type, and each pass hands its
 * rewritten string to the next. Record passes replace their own values first and then give the
 * linked job to a shared job pass, so any placeholder the record already filled is gone before the
 * job's values are tried. Every pass wraps its work in a try with an empty catch, so a failure
 * stops that pass but keeps the replacements made up to that point.
 */
using System;
using System.Text.RegularExpressions;

namespace JalneTia
{
	public static class PlaceHolderHelper
	{
		/// <summary>
		/// Returns the template with each recognised placeholder substituted. An item of none of
		/// the listed types, or a null item, gets only the company name and sender replaced.
		/// </summary>
		public static string TranslatePlaceHolders(
			SystemOptionEntity systemOptions,
			StaffMemberEntity staffMember,
			object item,
			string emailTemplate)
		{
			// Company and sender go first and apply to every kind of item, so a record pass never
			// sees those placeholders.
			emailTemplate = TranslateSystemPlaceHolders(systemOptions, emailTemplate);
			emailTemplate = TranslateStaffMemberPlaceHolders(staffMember, emailTemplate);

			if (item is InvoiceEntity invoice) emailTemplate = TranslateInvoicePlaceHolders(invoice, emailTemplate);
			if (item is EstimateEntity estimate) emailTemplate = TranslateEstimatePlaceHolders(estimate, emailTemplate);
			if (item is PurchaseOrderEntity purchaseOrder) emailTemplate = TranslatePurchaseOrderPlaceHolders(purchaseOrder, emailTemplate);
			if (item is JobEntity job) emailTemplate = TranslateJobPlaceHolders(job, emailTemplate);
			if (item is JobServiceReportEntity jobServiceReport) emailTemplate = TranslateJobServiceReportPlaceHolders(jobServiceReport, emailTemplate);
			if (item is FormEntity form) emailTemplate = TranslateFormPlaceHolders(form, emailTemplate);

			return emailTemplate;
		}

		/// <summary>
		/// Replaces the company name placeholder. If systemOptions is null, the exception is
		/// swallowed and the template comes back unchanged.
		/// </summary>
		private static string TranslateSystemPlaceHolders(SystemOptionEntity systemOptions, string emailTemplate)
		{
			try
			{
				// COMPANY NAME
				var regex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderCompanyName);
				emailTemplate = regex.Replace(emailTemplate, systemOptions.CompanyName);
			}
			catch
			{
			}
			return emailTemplate;
		}

		private static string TranslateStaffMemberPlaceHolders(StaffMemberEntity staffMember, string emailTemplate)
		{
			try
			{
				// SENDER
				var senderName = "";
				// A null staff member still clears the sender placeholder to an empty string
				// rather than leaving the token in the text.
				if (staffMember != null)
				{
					senderName = staffMember.FullName;
				}
				var senderRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderSender);
				emailTemplate = senderRegex.Replace(emailTemplate, senderName);
			}
			catch
			{
			}
			return emailTemplate;
		}

		/// <summary>
		/// In the invoice pass, date, month and year placeholders follow the invoice date and due
		/// date placeholders follow the due date. The linked job is the first entry in InvoiceJobs.
		/// </summary>
		private static string TranslateInvoicePlaceHolders(InvoiceEntity invoice, string emailTemplate)
		{
			try
			{
				// DATE
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderDate).Matches(emailTemplate))
				{
					// The optional signed number before the closing bracket shifts the date. A
					// "+7" suffix gives the invoice date plus 7 days, "-1" gives one day earlier,
					// and no suffix gives an offset of 0.
					var offset = GetDatePlaceHolderOffset(match);
					var date = invoice.InvoiceDate.AddDays(offset);
					// string.Replace swaps every copy of this exact token at once, so later
					// matches with the same text find nothing left. Tokens with different offsets
					// are replaced separately.
					emailTemplate = emailTemplate.Replace(match.Value, FormatDate(date));
				}

				// MONTH
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderMonth).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					// Month offsets move by calendar months, so "+1" yields the name of the month
					// after the invoice date's month.
					var date = invoice.InvoiceDate.AddMonths(offset);
					emailTemplate = emailTemplate.Replace(match.Value, DateTimeHelper.GetMonthName(date));
				}

				// YEAR
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderYear).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					var date = invoice.InvoiceDate.AddYears(offset);
					emailTemplate = emailTemplate.Replace(match.Value, date.Year.ToString());
				}

				// DUE DATE
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderDueDate).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					var date = invoice.DueDate.AddDays(offset);
					emailTemplate = emailTemplate.Replace(match.Value, FormatDate(date));
				}

				// INVOICE NUMBER
				var numberRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderNumber);
				// Every record pass uses this Number placeholder. Here it takes the invoice number
				// before the job pass runs, so the job number never reaches an invoice email.
				emailTemplate = numberRegex.Replace(emailTemplate, invoice.InvoiceNumber);

				// INVOICE TOTAL
				var totalRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderTotal);
				// Doubling each "$" keeps the formatted amount literal. In a Regex.Replace
				// replacement string "$" starts a group substitution, and "$$" stands for a single
				// dollar sign.
				emailTemplate = totalRegex.Replace(emailTemplate, CurrencyHelper.Format(invoice.Total).Replace("$", "$$"));

				// INVOICE DUE
				var dueRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderDueTotal);
				emailTemplate = dueRegex.Replace(emailTemplate, CurrencyHelper.Format(invoice.Due).Replace("$", "$$"));

				// CUSTOMER NAME
				var customerNameRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderCustomerName);
				emailTemplate = customerNameRegex.Replace(emailTemplate, invoice.Customer.CustomerName);
				var contactRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderContactName);
				var contactName = "";
				// A null or empty contact becomes an empty string, so the placeholder is removed
				// either way.
				if (!String.IsNullOrEmpty(invoice.Customer.Contact))
				{
					contactName = invoice.Customer.Contact;
				}
				emailTemplate = contactRegex.Replace(emailTemplate, contactName);

				// SITE NAME
				var siteRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderSiteName);
				var siteName = "";
				// With no customer location the site name is blanked instead of throwing.
				if (invoice.CustomerLocation != null)
				{
					siteName = invoice.CustomerLocation.LocationName;
				}
				emailTemplate = siteRegex.Replace(emailTemplate, siteName);

				// REFERENCE
				var referenceRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderReference);
				emailTemplate = referenceRegex.Replace(emailTemplate, invoice.CustomerRef ?? "");

				// JOB
				JobEntity linkedJob = null;
				// Only the first linked job is used. With no linked jobs, the job pass still runs
				// with null and blanks the remaining job placeholders, such as the job address.
				if (invoice.InvoiceJobs.Count() >= 1)
				{
					linkedJob = invoice.InvoiceJobs.First().Job;
				}
				// Runs last so that invoice values win for shared placeholders: customer, contact,
				// site and reference. Only placeholders still present take job values.
				emailTemplate = TranslateJobPlaceHolders(linkedJob, emailTemplate);
			}
			catch
			{
			}
			return emailTemplate;
		}

		/// <summary>
		/// Same steps as the invoice pass, driven by the estimate date and expiry date, with the
		/// estimate's own Job as the linked job.
		/// </summary>
		private static string TranslateEstimatePlaceHolders(EstimateEntity estimate, string emailTemplate)
		{
			try
			{
				// DATE
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderDate).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					var date = estimate.EstimateDate.AddDays(offset);
					emailTemplate = emailTemplate.Replace(match.Value, FormatDate(date));
				}

				// MONTH
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderMonth).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					var date = estimate.EstimateDate.AddMonths(offset);
					emailTemplate = emailTemplate.Replace(match.Value, DateTimeHelper.GetMonthName(date));
				}

				// YEAR
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderYear).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					var date = estimate.EstimateDate.AddYears(offset);
					emailTemplate = emailTemplate.Replace(match.Value, date.Year.ToString());
				}

				// EXPIRY DATE
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderExpiryDate).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					var date = estimate.ExpiryDate.AddDays(offset);
					emailTemplate = emailTemplate.Replace(match.Value, FormatDate(date));
				}

				// ESTIMATE NUMBER
				var numberRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderNumber);
				emailTemplate = numberRegex.Replace(emailTemplate, estimate.EstimateNumber);

				// ESTIMATE TOTAL
				var totalRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderTotal);
				emailTemplate = totalRegex.Replace(emailTemplate, CurrencyHelper.Format(estimate.Total).Replace("$", "$$"));

				// CUSTOMER NAME
				var customerNameRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderCustomerName);
				emailTemplate = customerNameRegex.Replace(emailTemplate, estimate.Customer.CustomerName);
				var contactRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderContactName);
				var contactName = "";
				if (!String.IsNullOrEmpty(estimate.Customer.Contact))
				{
					contactName = estimate.Customer.Contact;
				}
				emailTemplate = contactRegex.Replace(emailTemplate, contactName);

				// SITE NAME
				var siteRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderSiteName);
				var siteName = "";
				if (estimate.CustomerLocation != null)
				{
					siteName = estimate.CustomerLocation.LocationName;
				}
				emailTemplate = siteRegex.Replace(emailTemplate, siteName);

				// REFERENCE
				var referenceRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderReference);
				emailTemplate = referenceRegex.Replace(emailTemplate, estimate.CustomerRef ?? "");

				// JOB
				JobEntity linkedJob = null;
				// A null Job is passed on as null, which clears the remaining job placeholders.
				if (estimate.Job != null)
				{
					linkedJob = estimate.Job;
				}
				emailTemplate = TranslateJobPlaceHolders(linkedJob, emailTemplate);
			}
			catch
			{
			}
			return emailTemplate;
		}

		/// <summary>
		/// In the purchase order pass, dates follow the order date and delivery date, and the
		/// supplier fills the contact placeholder. There is no site name or reference step, so
		/// those come from the linked job.
		/// </summary>
		private static string TranslatePurchaseOrderPlaceHolders(PurchaseOrderEntity purchaseOrder, string emailTemplate)
		{
			try
			{
				// DATE
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderDate).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					var date = purchaseOrder.PurchaseOrderDate.AddDays(offset);
					emailTemplate = emailTemplate.Replace(match.Value, FormatDate(date));
				}

				// MONTH
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderMonth).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					var date = purchaseOrder.PurchaseOrderDate.AddMonths(offset);
					emailTemplate = emailTemplate.Replace(match.Value, DateTimeHelper.GetMonthName(date));
				}

				// YEAR
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderYear).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					var date = purchaseOrder.PurchaseOrderDate.AddYears(offset);
					emailTemplate = emailTemplate.Replace(match.Value, date.Year.ToString());
				}

				// DELIVERY DATE
				foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderDeliveryDate).Matches(emailTemplate))
				{
					var offset = GetDatePlaceHolderOffset(match);
					var date = purchaseOrder.DeliveryDate.AddDays(offset);
					emailTemplate = emailTemplate.Replace(match.Value, FormatDate(date));
				}

				// PURCHASE ORDER NUMBER
				var numberRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderNumber);
				emailTemplate = numberRegex.Replace(emailTemplate, purchaseOrder.PurchaseOrderNumber);

				// PURCHASE ORDER TOTAL
				var totalRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderTotal);
				emailTemplate = totalRegex.Replace(emailTemplate, CurrencyHelper.Format(purchaseOrder.Total).Replace("$", "$$"));

				// SUPPLIER NAME
				var supplierNameRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderSupplierName);
				emailTemplate = supplierNameRegex.Replace(emailTemplate, purchaseOrder.Supplier.SupplierName);
				var contactRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderContactName);
				var contactName = "";
				if (!String.IsNullOrEmpty(purchaseOrder.Supplier.Contact))
				{
					contactName = purchaseOrder.Supplier.Contact;
				}
				emailTemplate = contactRegex.Replace(emailTemplate, contactName);

				// JOB
				JobEntity linkedJob = null;
				if (purchaseOrder.Job != null)
				{
					linkedJob = purchaseOrder.Job;
				}
				// The customer name, site and reference placeholders have not been replaced yet,
				// so they are filled here from the job.
				emailTemplate = TranslateJobPlaceHolders(linkedJob, emailTemplate);
			}
			catch
			{
			}
			return emailTemplate;
		}

		/// <summary>
		/// Fills Number with the job number, or blank when job is null. Then fills the address,
		/// customer, contact, site and reference placeholders from the same job.
		/// </summary>
		private static string TranslateJobPlaceHolders(JobEntity job, string emailTemplate)
		{
			try
			{
				var jobNumber = "";
				if (job != null)
				{
					jobNumber = job.JobNumber;
				}
				var jobNumberRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderNumber);
				emailTemplate = jobNumberRegex.Replace(emailTemplate, jobNumber);
				TranslateJobRelatedPlaceHolders(job, ref emailTemplate);
			}
			catch
			{
			}

			return emailTemplate;
		}

		/// <summary>
		/// In the report pass, Number takes the report number, date placeholders follow the report
		/// date, and the remaining placeholders come from the report's job.
		/// </summary>
		private static string TranslateJobServiceReportPlaceHolders(JobServiceReportEntity jobServiceReport, string emailTemplate)
		{
			try
			{
				if (jobServiceReport == null)
				{
					return emailTemplate;
				}

				// A missing report number clears the Number placeholder rather than leaving the
				// token in the text.
				var reportNumber = jobServiceReport.ReportNumber ?? string.Empty;
				var jobNumberRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderNumber);
				emailTemplate = jobNumberRegex.Replace(emailTemplate, reportNumber);

				// Dates are filled before the job pass, which has no date step, so date tokens
				// always follow the report date.
				TranslateDatePlaceholders(jobServiceReport.ReportDate, ref emailTemplate);
				TranslateJobRelatedPlaceHolders(jobServiceReport.Job, ref emailTemplate);
			}
			catch
			{
			}

			return emailTemplate;
		}

		/// <summary>
		/// Works like the report pass, using the form's serial number for Number and its creation
		/// time for the date placeholders.
		/// </summary>
		private static string TranslateFormPlaceHolders(FormEntity form, string emailTemplate)
		{
			try
			{
				if (form == null)
				{
					return emailTemplate;
				}

				var formSerialNum = form.SerialNumber ?? string.Empty;
				var jobNumberRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderNumber);
				emailTemplate = jobNumberRegex.Replace(emailTemplate, formSerialNum);

				TranslateDatePlaceholders(form.CreatedOn, ref emailTemplate);
				TranslateJobRelatedPlaceHolders(form.Job, ref emailTemplate);
			}
			catch
			{
			}

			return emailTemplate;
		}

		/// <summary>
		/// Shared by the job, report and form passes. Each value falls back to an empty string when
		/// the job, its customer or its location is null, so each of these placeholders is removed.
		/// It has no try of its own, so exceptions go to the caller's catch.
		/// </summary>
		private static void TranslateJobRelatedPlaceHolders(JobEntity job, ref string emailTemplate)
		{
			var jobAddress = job?.SiteAddress ?? string.Empty;
			var jobAddressRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderJobAddress);
			emailTemplate = jobAddressRegex.Replace(emailTemplate, jobAddress);

			var customerName = job?.Customer?.CustomerName ?? string.Empty;
			var customerRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderCustomerName);
			emailTemplate = customerRegex.Replace(emailTemplate, customerName);

			var contactName = job?.Customer?.Contact ?? string.Empty;
			var contactRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderContactName);
			emailTemplate = contactRegex.Replace(emailTemplate, contactName);

			var siteName = job?.CustomerLocation?.LocationName ?? string.Empty;
			var siteNameRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderSiteName);
			emailTemplate = siteNameRegex.Replace(emailTemplate, siteName);

			var jobRef = job?.CustomerRef ?? string.Empty;
			var jobRefRegex = CreatePlaceHolderRegex(AppStrings.EmailPlaceholderReference);
			emailTemplate = jobRefRegex.Replace(emailTemplate, jobRef);
		}

		/// <summary>
		/// Fills date, month and year placeholders relative to one base date, using the same offset
		/// rules as the invoice pass. Exceptions propagate to the calling pass.
		/// </summary>
		private static void TranslateDatePlaceholders(DateTime dateTime, ref string emailTemplate)
		{
			// DATE
			foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderDate).Matches(emailTemplate))
			{
				var offset = GetDatePlaceHolderOffset(match);
				var date = dateTime.AddDays(offset);
				emailTemplate = emailTemplate.Replace(match.Value, FormatDate(date));
			}

			// MONTH
			foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderMonth).Matches(emailTemplate))
			{
				var offset = GetDatePlaceHolderOffset(match);
				var date = dateTime.AddMonths(offset);
				emailTemplate = emailTemplate.Replace(match.Value, DateTimeHelper.GetMonthName(date));
			}

			// YEAR
			foreach (Match match in CreateDatePlaceHolderRegex(AppStrings.EmailPlaceholderYear).Matches(emailTemplate))
			{
				var offset = GetDatePlaceHolderOffset(match);
				var date = dateTime.AddYears(offset);
				emailTemplate = emailTemplate.Replace(match.Value, date.Year.ToString());
			}
		}

		/// <summary>
		/// Group 2 of the date regex holds the sign and digits, such as "+7" or "-3", which
		/// int.TryParse reads as 7 or -3. An absent group, or a number too large for int, gives 0.
		/// </summary>
		private static int GetDatePlaceHolderOffset(Match match)
		{
			int offset;
			if (!int.TryParse(match.Groups[2].Value, out offset))
			{
				offset = 0;
			}
			return offset;
		}

		private static Regex CreatePlaceHolderRegex(string name)
		{
			// Matches "[" + name + "]" in any letter case. The name is placed into the pattern as
			// regex text.
			return new Regex(@"(\[" + name + @"\])", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		private static Regex CreateDatePlaceHolderRegex(string name)
		{
			// Allows an optional "+" or "-" followed by one or more digits before the closing
			// bracket, captured as group 2 for GetDatePlaceHolderOffset.
			return new Regex(@"(\[" + name + @"((\+|\-)[0-9]{1,}){0,1}\])", RegexOptions.IgnoreCase | RegexOptions.Singleline);
		}

		/// <summary>
		/// Formats the date as a two-digit day, full month name and four-digit year, using the
		/// current culture.
		/// </summary>
		private static string FormatDate(DateTime date)
		{
			return String.Format("{0:dd MMMM yyyy}", date);
		}
	}
}
