/*
 * Implements the generic template list contract for invoice templates. It attaches the page of
 * templates and, when present, the detail data for the first one.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

namespace JalneTia
{
	public class InvoiceTemplateListData : ITemplateListData<InvoiceTemplateEntity, InvoiceTemplateDetailData>
	{
		/// <summary>
		/// JsonProperty maps the generic member names to invoice-specific keys in serialized data,
		/// such as InvoiceTemplates for Templates.
		/// </summary>
		[JsonProperty("InvoiceTemplates")]
		public List<InvoiceTemplateEntity> Templates { get; set; }
		[JsonProperty("FirstInvoiceTemplateDetailData")]
		public InvoiceTemplateDetailData FirstTemplateDetailData { get; set; }
		[JsonProperty("TotalInvoiceTemplates")]
		public int TotalTemplates { get; set; }

		[JsonProperty("AttachedInvoiceTemplates")]
		public IEnumerable<InvoiceTemplateEntity> AttachedTemplates { get; private set; }

		public void AttachToDomainContext(MellatraDomainContext domainContext)
		{
			AttachedTemplates = domainContext.InvoiceTemplates.AttachAll(Templates);
			FirstTemplateDetailData?.AttachToDomainContext(domainContext);
		}
	}
}
