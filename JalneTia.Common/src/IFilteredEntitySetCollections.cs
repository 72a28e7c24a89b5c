/*
 * Read-only sequences of active price groups and active email templates.
 */
using System.Collections.Generic;

namespace JalneTia
{
	public interface IFilteredEntitySetCollections
	{
		IEnumerable<PriceGroupEntity> ActivePriceGroups { get; }
		IEnumerable<EmailTemplateEntity> ActiveEmailTemplates { get; }
	}
}
