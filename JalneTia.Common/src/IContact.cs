/*
 * Contact fields used in tax handling: id, external id and tax method id, nullable CIS and DRC
 * flags, and read-only flags for showing the CIS badge and for showing or editing the domestic
 * reverse charge entry.
 */
using System;

namespace JalneTia
{
	public interface IContact
	{
		Guid Id { get; set; }
		bool? CISEnabled { get; set; }
		bool ShowCISBadge { get; }
		bool? DRCEnabled { get; set; }

		string ExternalId { get; set; }
		int TaxCalculationMethodId { get; set; }

		bool ShowDomesticReverseChargedEntry { get; }
		bool CanEditDomesticReverseChargedEntry { get; }
	}
}
