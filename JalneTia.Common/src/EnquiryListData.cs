/*
 * Carries one page of enquiries with total, to-do and done counts, the first enquiry's detail, and
 * staff members. Attaching records only the enquiries and staff members; the counts and
 * FirstEnquiryDetailData are left as they are.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class EnquiryListData
    {
        public List<EnquiryEntity> Enquiries { get; set; }

        public EnquiryDetailData FirstEnquiryDetailData { get; set; }

        public List<StaffMemberEntity> StaffMembers { get; set; }

        #region Paging

        public int TotalEnquiries { get; set; }

        public int TotalToDoEnquiries { get; set; }

        public int TotalDoneEnquiries { get; set; }

        #endregion

        public IEnumerable<EnquiryEntity> AttachedEnquiries { get; private set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedEnquiries = domainContext.Enquiries.AttachAll(Enquiries);

            domainContext.StaffMembers.AttachAll(StaffMembers);
        }
    }
}
