/*
 * Chooses recipient addresses for customers, customer locations and suppliers, and wraps text as
 * HTML email bodies. The option dictionaries are keyed by localised labels and contain only
 * non-empty addresses, with the customer added before the location.
 */
using System.Collections.Generic;

namespace JalneTia
{
    public class EmailHelper
    {
        /// <summary>
        /// A non-empty location email wins; otherwise the customer email is returned as is, which
        /// may be null or empty.
        /// </summary>
        public static string GetToEmailAddress(CustomerEntity customer, CustomerLocationEntity customerLocation)
        {
            var fromCustomer = customer?.Email;
            string fromCustomerLocation = null;

            if (customerLocation != null && !string.IsNullOrEmpty(customerLocation.Email))
            {
                fromCustomerLocation = customerLocation.Email;
            }

            if (!string.IsNullOrEmpty(fromCustomerLocation))
            {
                return fromCustomerLocation;
            }

            return fromCustomer;
        }

        /// <summary>
        /// The result can be empty when neither the customer nor the location has an address.
        /// </summary>
        public static Dictionary<string, string> GetEmailToOptions(CustomerEntity customer, CustomerLocationEntity customerLocation)
        {
            var emailToOptions = new Dictionary<string, string>();
            AddCustomerEmailAddressToOptionDictionary(customer, emailToOptions);
            AddSiteEmailAddressToOptionDictionary(customerLocation, emailToOptions);
            return emailToOptions;
        }

        public static Dictionary<string, string> GetEmailToOptions(SupplierEntity supplier)
        {
            var emailToOptions = new Dictionary<string, string>();
            AddSupplierEmailAddressToOptionDictionary(supplier, emailToOptions);
            return emailToOptions;
        }

        private static void AddSupplierEmailAddressToOptionDictionary(SupplierEntity supplier, Dictionary<string, string> supplierEmailOptions)
        {
            var supplierEmailAddress = supplier?.Email;
            if (!string.IsNullOrEmpty(supplierEmailAddress))
            {
                supplierEmailOptions.Add(AppStrings.Supplier, supplierEmailAddress);
            }
        }

        private static void AddCustomerEmailAddressToOptionDictionary(CustomerEntity customer, Dictionary<string, string> customersLocationsOptions)
        {
            var customerEmailAddress = customer?.Email;
            if (!string.IsNullOrEmpty(customerEmailAddress))
            {
                customersLocationsOptions.Add(AppStrings.Customer, customerEmailAddress);
            }
        }

        private static void AddSiteEmailAddressToOptionDictionary(CustomerLocationEntity customerLocation, Dictionary<string, string> customersLocationsOptions)
        {
            // A null location adds nothing.
            if (customerLocation == null)
            {
                return;
            }

            if (!string.IsNullOrEmpty(customerLocation.Email))
            {
                customersLocationsOptions.Add(AppStrings.CustomerLocation, customerLocation.Email);
            }
        }

        /// <summary>
        /// The text is HTML-encoded so characters such as &lt; and &amp; show literally, then
        /// placed in a white-space:pre div so line breaks and spacing survive.
        /// </summary>
        public static string SanitizeAndEmbedInBody(string toEmbed)
        {
            return EmbedInHtmlBody(PreFormatTextForHtml(toEmbed));
        }

        /// <summary>
        /// Wraps the string without encoding, so callers pass markup ready for the body.
        /// </summary>
        public static string EmbedInHtmlBody(string toEmbed)
        {
            return "<body>" + toEmbed + "</body>";
        }

        private static string PreFormatTextForHtml(string text)
        {
            return "<div style='white-space:pre;'>" + System.Web.HttpUtility.HtmlEncode(text) + "</div>";
        }
    }
}
