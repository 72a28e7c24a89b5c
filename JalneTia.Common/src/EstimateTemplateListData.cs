/*
 * Carries one page of estimate templates, the total count and the first template's detail, and
 * implements the shared template list interface. The JsonProperty names keep estimate-style JSON
 * keys; for example, TotalTemplates is read from TotalEstimates.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalneTia
{
    public class EstimateTemplateListData : ITemplateListData<EstimateTemplateEntity, EstimateTemplateDetailData>
    {
        [JsonProperty("EstimateTemplates")]
        public List<EstimateTemplateEntity> Templates { get; set; }
        
        [JsonProperty("FirstEstimateTemplateDetailData")]
        public EstimateTemplateDetailData FirstTemplateDetailData { get; set; }

        [JsonProperty("TotalEstimates")]
        public int TotalTemplates { get; set; }

        /// <summary>
        /// Json.NET can fill this private setter because of the attribute, but
        /// AttachToDomainContext overwrites whatever it set.
        /// </summary>
        [JsonProperty("AttachedEstimateTemplates")]
        public IEnumerable<EstimateTemplateEntity> AttachedTemplates { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedTemplates = domainContext.EstimateTemplates.AttachAll(Templates);
            FirstTemplateDetailData?.AttachToDomainContext(domainContext);
        }
    }
}
