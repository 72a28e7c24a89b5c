/*
 * Attaches a reply's enquiries and attachments. Then, for each attached enquiry, it detaches
 * attachments the reply no longer lists and calls Loaded.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class EnquiryDetailData
    {
        public List<EnquiryEntity> Enquiries { get; set; }

        public List<EnquiryAttachmentEntity> EnquiryAttachments { get; set; }

        public List<EnquiryEntity> AttachedEnquiries { get; set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedEnquiries = domainContext.Enquiries.AttachAll(Enquiries);
            domainContext.EnquiryAttachments.AttachAll(EnquiryAttachments);

            foreach (var enquiryEntity in AttachedEnquiries)
            {
                // Ids are matched against the whole reply list. An enquiry holding attachments 4
                // and 7, when the reply lists only 4, has 7 detached. ToList snapshots the matches
                // before DetachAll runs.
                domainContext.EnquiryAttachments.DetachAll(enquiryEntity.EnquiryAttachments
                .Where(item => !EnquiryAttachments.Any(newItem => newItem.Id == item.Id))
                .ToList());

                enquiryEntity.Loaded(domainContext);
            }
        }
    }
}
