using System;
using System.Collections.Generic;

namespace JalneTia
{
	/// <summary>
	/// Lets invoice-like entities share contact, line items and tax settings.
	/// </summary>
	public interface IInvoice
	{
		// !! Need to ensure that the "entity" for an inherited interface has a public event with the same name as the one in the interface as well as the additional meta data for typeof member events within the partial
		event EventHandler ContactChanged;
		
		IContact Contact { get; set; }
		
		/// <summary>
		/// Read-only; line items are changed through the entity, not this interface.
		/// </summary>
		IEnumerable<IInvoiceLineItem> LineItems { get; }
        bool DRCEnabled { get; set; }
        int TaxCalculationMethodId { get; set; }
        /// <summary>
        /// Both TaxCalculationMethodId and TaxCalculationMethod are exposed, so an implementation
        /// has to keep the two in step.
        /// </summary>
        TaxCalculationMethod TaxCalculationMethod { get; set; }
		TaxCalculationMethod SelectedTaxCalculationMethod { get; set; }
		bool IsInvoiceDRCEnabled { get; }
		/// <summary>
		/// Recomputes totals after changes to lines or tax settings.
		/// </summary>
		void CalcTotals();
	}
}
