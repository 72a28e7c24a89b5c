using System;

namespace JalneTia
{
    /// <summary>
    /// The conversion returns a string representation of the SourceTypeId of the Enquiry provided.
    /// The conversion is based on the provided SourceTypeId. For example, if the SourceTypeId is StaffMember,
    /// the returned string must be the Staffmembers full name.
    /// </summary>
    public class EnquirySourceTypeToStringConverter : ITypeConverter
    {
        private readonly EnquiryEntity _enquiry;

        public EnquirySourceTypeToStringConverter(EnquiryEntity enquiry)
        {
            _enquiry = enquiry;
        }

        /// <summary>
        /// Expects a SourceTypeId. Any other non-null type throws on the cast. A staff source may
        /// still yield null when no staff member is loaded.
        /// </summary>
        public object Convert(object value)
        {
            if (value == null)
            {
                return string.Empty;
            }

            var source = (SourceTypeId)value;
            switch (source)
            {
                case SourceTypeId.WebForm:
                    return AppStrings.WebForm;
                case SourceTypeId.Email:
                    return AppStrings.Email;
                case SourceTypeId.StaffMember:
                    return _enquiry?.StaffMember?.FullName;
                case SourceTypeId.InitialDemoEnquiry:
                    return AppStrings.EnteredByMellatra;
                case SourceTypeId.Website:
                    return AppStrings.WebsiteEnquiry;
                default:
                    return string.Empty;
            }

        }

        public object ConvertBack(object value)
        {
            throw new NotSupportedException();
        }
    }
}
