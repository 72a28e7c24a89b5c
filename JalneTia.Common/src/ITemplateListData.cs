/*
 * Generic contract pairing a settable template list and total count with the first template's
 * detail data, plus attachment to a domain context.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public interface ITemplateListData<TTemplate, TTemplateDetailData>
    {
        List<TTemplate> Templates { get; set; }
        
        TTemplateDetailData FirstTemplateDetailData { get; set; }

        int TotalTemplates { get; set; }

        IEnumerable<TTemplate> AttachedTemplates { get; }

        void AttachToDomainContext(MellatraDomainContext domainContext);
    }
}
