/*
 * Maps an invoice's stored tax calculation method ID to the method offered for selection, and back
 * again. Where reverse charge applies, the plain exclusive and inclusive IDs are swapped for their
 * DomesticReverseCharge counterparts from the AllWithDomesticReverseCharge list.
 * OnSelectedTaxCalculationIdChanged undoes that swap: it sets DRCEnabled and the plain method,
 * then recalculates totals.
 */
using System.Linq;
using Resources = Mellatra.Core.Application.Common.Resources;

namespace JalneTia
{
	public static class TaxCalculationMethodHelper
	{
		public static TaxCalculationMethod GetTaxCalculationMethodForContact(IInvoice invoice)
		{
			// When a contact is set, the contact's method ID overrides the invoice's own.
			var id = invoice.TaxCalculationMethodId;

			if (invoice.Contact != null)
				id = invoice.Contact.TaxCalculationMethodId;

			var allowedTaxCalculationMethods = TaxCalculationMethod.All;

			// If the contact has DRCEnabled, exclusive and inclusive IDs become reverse-charge IDs
			// and other IDs pass through unchanged. The method returns null when no method has the
			// resolved ID.
			if (invoice.Contact?.DRCEnabled == true)
			{
				allowedTaxCalculationMethods = TaxCalculationMethod.AllWithDomesticReverseCharge;

				switch (id)
				{
					case TaxCalculationMethod.TaxIdExclusive:
						id = TaxCalculationMethod.DomesticReverseChargeIdExclusive;
						break;
					case TaxCalculationMethod.TaxIdInclusive:
						id = TaxCalculationMethod.DomesticReverseChargeIdInclusive;
						break;
				}
			}

			return allowedTaxCalculationMethods.FirstOrDefault(tcm => tcm.Id == id);
		}

		public static TaxCalculationMethod[] GetTaxCalculationMethods(IInvoice invoice)
		{
			// A null invoice is accepted here and gives All, but GetSelectedTaxCalculation reads
			// invoice properties and so needs a non-null invoice.
			if (invoice != null && invoice.IsInvoiceDRCEnabled)
				return TaxCalculationMethod.AllWithDomesticReverseCharge;

			return TaxCalculationMethod.All;
		}

		public static TaxCalculationMethod GetSelectedTaxCalculation(IInvoice invoice)
		{
			var taxCalculationMethods = GetTaxCalculationMethods(invoice);
			var id = invoice.TaxCalculationMethodId;

			// The swap needs both IsInvoiceDRCEnabled and DRCEnabled. Because the wider list is
			// used whenever IsInvoiceDRCEnabled is true, a swapped ID can be found in it.
			if (invoice.IsInvoiceDRCEnabled && invoice.DRCEnabled)
			{
				switch (invoice.TaxCalculationMethodId)
				{
					case TaxCalculationMethod.TaxIdExclusive:
						id = TaxCalculationMethod.DomesticReverseChargeIdExclusive;
						break;
					case TaxCalculationMethod.TaxIdInclusive:
						id = TaxCalculationMethod.DomesticReverseChargeIdInclusive;
						break;
				}
			}

			return taxCalculationMethods.FirstOrDefault(m => m.Id == id);
		}

		public static void OnSelectedTaxCalculationIdChanged(IInvoice invoice)
		{
			// Clearing the selection turns DRCEnabled off and clears the method, returning before
			// CalcTotals runs.
			if (invoice.SelectedTaxCalculationMethod == null)
			{
				invoice.DRCEnabled = false;
				invoice.TaxCalculationMethod = null;
				return;
			}
			else
			{
				var id = invoice.SelectedTaxCalculationMethod.Id;

				// A reverse-charge selection turns DRCEnabled on and is stored as the plain
				// exclusive or inclusive method. Any other selection turns it off.
				switch (id)
				{
					case TaxCalculationMethod.DomesticReverseChargeIdExclusive:
						invoice.DRCEnabled = true;
						id = TaxCalculationMethod.TaxIdExclusive;
						break;
					case TaxCalculationMethod.DomesticReverseChargeIdInclusive:
						invoice.DRCEnabled = true;
						id = TaxCalculationMethod.TaxIdInclusive;
						break;
					default:
						invoice.DRCEnabled = false;
						break;
				}

				var calculationMethod = GetTaxCalculationMethods(invoice).FirstOrDefault(m => m.Id == id);

				// When the resolved method equals the current one, totals are not recalculated,
				// even if DRCEnabled has just changed.
				if (calculationMethod == invoice.TaxCalculationMethod)
					return;

				invoice.TaxCalculationMethod = calculationMethod;
			}

			invoice.CalcTotals();
		}
	}
}
