/*
 * Contact holds a person's given and family names and lists of phones, emails and addresses, and
 * picks single convenience values out of those lists by type, with fallbacks. For example, Phone
 * takes the first Main number, or else the first number that is neither Mobile nor Fax. The
 * constructor copies each given sequence into its list and stores an optional display name.
 * ContactEmail, ContactPhone and ContactAddress are fixed pairs of a value and its type, and each
 * one's ToString returns the value.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    //https://learn.microsoft.com/en-us/dotnet/maui/data-cloud/contacts?view=net-maui-8.0&tabs=android
    public class Contact
    {
        private string _displayName;
        public string Id { get; set; }

        /// <summary>
        /// The given display name if set, otherwise first name and last name, or whichever of them is populated
        /// </summary>
        public string DisplayName
        {
            get
            {
                // With no stored name, one is built from the names and cached in the field. For
                // example, "Ana" and null give "Ana", and "Ana" and "Ruiz" give "Ana Ruiz". If
                // both names are blank, FamilyName is returned as it is, and because it is blank
                // it is rebuilt on the next read.
                if (string.IsNullOrWhiteSpace(this._displayName))
                {
                    if (string.IsNullOrWhiteSpace(this.GivenName))
                        this._displayName = this.FamilyName;
                    else if (string.IsNullOrWhiteSpace(this.FamilyName))
                        this._displayName = this.GivenName;
                    else
                        this._displayName = $"{this.GivenName} {this.FamilyName}";
                }

                return this._displayName;
            }
            private set
            {
                this._displayName = value;
            }
        }
        /// <summary>
        /// Customer First Name
        /// </summary>
        public string GivenName { get; }
        /// <summary>
        /// Customer Last Name
        /// </summary>
        public string FamilyName { get; }
        /// <summary>
        /// The first Work email, or else the first email of any type, or null when the list is
        /// empty.
        /// </summary>
        public string WorkEmail => this.Emails.FirstOrDefault(email => email.EmailType == ContactEmailType.Work)?.EmailAddress
                                ?? this.Emails.FirstOrDefault()?.EmailAddress;
        /// <summary>
        /// The lists have no setter but can still be changed, and the derived properties search
        /// them on every read, so added or removed items show up at once.
        /// </summary>
        public List<ContactPhone> Phones { get; } = new();
        public List<ContactEmail> Emails { get; } = new();
        public List<ContactAddress> Addresses { get; } = new();
        /// <summary>
        /// Mobile / Cell number of contact
        /// </summary>
        public string Mobile => this.Phones.FirstOrDefault(phone => phone.PhoneType == ContactPhoneType.Mobile)?.PhoneNumber;
        /// <summary>
        /// Work phone number of contact
        /// </summary>
        public string Phone => this.Phones.FirstOrDefault(phone => phone.PhoneType == ContactPhoneType.Main)?.PhoneNumber
                                ?? this.Phones.FirstOrDefault(phone => phone.PhoneType is not ContactPhoneType.Mobile and not ContactPhoneType.Fax)?.PhoneNumber;
        /// <summary>
        /// Fax number of contact
        /// </summary>
        public string Fax => this.Phones.FirstOrDefault(phone => phone.PhoneType == ContactPhoneType.Fax)?.PhoneNumber;

        /// <summary>
        /// The first Work address, or else the first address of any type, or null when there are no
        /// addresses.
        /// </summary>
        public GeoAddress PhysicalAddress => this.Addresses.FirstOrDefault(address => address.AddressType == ContactAddressType.Work)?.GeoAddress
            ?? this.Addresses.FirstOrDefault()?.GeoAddress;

        public Contact(string id, string givenName, string familyName, IEnumerable<ContactPhone>? phones, IEnumerable<ContactEmail>? email, IEnumerable<ContactAddress>? addresses, string? displayName = null)
        {
            this.Id = id;
            this.GivenName = givenName;
            this.FamilyName = familyName;
            // A null sequence adds nothing, so the list is empty rather than null.
            this.Phones.AddRange(phones?.ToList() ?? new List<ContactPhone>());
            this.Emails.AddRange(email?.ToList() ?? new List<ContactEmail>());
            this.Addresses.AddRange(addresses?.ToList() ?? new List<ContactAddress>());
            // A null or whitespace value goes through the private setter and leaves DisplayName to
            // be built from the names on first read.
            this.DisplayName = displayName;
        }

        public override string ToString()
        {
            // This can be null or whitespace when no display name was given and both names are
            // blank.
            return this.DisplayName;
        }
    }

    public class ContactEmail
    {
        /// <summary>
        /// Email address
        /// </summary>
        public string EmailAddress { get; }
        /// <summary>
        /// Email type (Home, Work, Mobile)
        /// </summary>
        public ContactEmailType EmailType { get; }

        public ContactEmail(string emailAddress, ContactEmailType emailType)
        {
            this.EmailAddress = emailAddress;
            this.EmailType = emailType;
        }

        public override string ToString()
        {
            return this.EmailAddress;
        }
    }

    public class ContactPhone
    {
        /// <summary>
        /// Phone number
        /// </summary>
        public string PhoneNumber { get; }
        /// <summary>
        /// Phone number type (Home, Work, Mobile)
        /// </summary>
        public ContactPhoneType PhoneType { get; }

        public ContactPhone(string phoneNumber, ContactPhoneType phoneType)
        {
            this.PhoneNumber = phoneNumber;
            this.PhoneType = phoneType;
        }

        public override string ToString()
        {
            return this.PhoneNumber;
        }
    }

    public class ContactAddress
    {
        /// <summary>
        /// Physical Address
        /// </summary>
        public GeoAddress GeoAddress { get; }
        /// <summary>
        /// Address type (Home, Work)
        /// </summary>
        public ContactAddressType AddressType { get; }

        public ContactAddress(GeoAddress address, ContactAddressType addressType)
        {
            this.GeoAddress = address;
            this.AddressType = addressType;
        }

        public override string ToString()
        {
            return this.GeoAddress.FormattedAddress;
        }
    }
}
