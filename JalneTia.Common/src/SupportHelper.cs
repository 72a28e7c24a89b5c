/*
 * Builds help centre addresses from one base address: article and section links append the id as a
 * path segment, and search links put an escaped topic in the query string. PageLinks maps each
 * screen to a search link for its topic, built anew on every read.
 */
namespace JalneTia
{
    /// <summary>
    /// Links into the help centre. Pages without an article of their own link to the help centre's
    /// search for their topic.
    /// </summary>
    public static class SupportHelper
    {
        public const string HelpCentreUrl = "https://help.helpdesk.example/hc";

        /// <summary>
        /// The id is inserted as it stands, with no escaping, so it must already be a valid path
        /// segment.
        /// </summary>
        public static string GetArticleLink(string articleId) => $"{HelpCentreUrl}/articles/{articleId}";

        public static string GetSectionLink(string sectionId) => $"{HelpCentreUrl}/sections/{sectionId}";

        /// <summary>
        /// EscapeDataString percent-encodes spaces and reserved characters, e.g. "tax settings"
        /// becomes "tax%20settings".
        /// </summary>
        public static string GetSearchLink(string topic) => $"{HelpCentreUrl}/search?query={Uri.EscapeDataString(topic)}";

        /// <summary>
        /// Each property is computed on read, so every access builds the string again from its
        /// topic.
        /// </summary>
        public static class PageLinks
        {
            public static string AccountingIntegration => GetSearchLink("accounting integration");
            public static string BillsAndPurchasesSettings => GetSearchLink("bills and purchases settings");
            public static string ConnectionList => GetSearchLink("connections");
            public static string CreateInstantWebsite => GetSearchLink("instant website");
            public static string CustomerList => GetSearchLink("customers");
            public static string EnquiriesSettings => GetSearchLink("enquiries settings");
            public static string EnquiryList => GetSearchLink("enquiries");
            public static string EstimateList => GetSearchLink("quotes");
            public static string Freemium => GetSearchLink("free plan");
            public static string InvoiceList => GetSearchLink("invoices");
            public static string JobList => GetSearchLink("jobs");
            public static string Kits => GetSearchLink("kits");
            public static string PaymentMethods => GetSearchLink("payment methods");
            public static string PricingLevelsSettings => GetSearchLink("pricing levels");
            public static string PurchaseOrderList => GetSearchLink("purchase orders");
            public static string StripePayments => GetSearchLink("Stripe payments");
            public static string SubscriptionSettings => GetSearchLink("subscription");
            public static string SupplierInvoiceList => GetSearchLink("bills");
            public static string SupplierList => GetSearchLink("suppliers");
            public static string TaxSettings => GetSearchLink("tax settings");
            public static string TextMessages => GetSearchLink("text messages");
        }
    }
}
