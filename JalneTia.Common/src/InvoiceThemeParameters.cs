/*
 * Holds the settings that control how an invoice is laid out and which fields it prints.
 * Validation runs through ValidationObject, using the rules declared on the nested metadata class.
 * Only InvoicePrintLines raises a change notification when it is set; every other property is a
 * plain auto-property that changes without notifying.
 */
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    /// <summary>
    /// The Metadata attribute points validation at ThemeInvoiceSettingsMetadata, whose properties
    /// carry the rules for the matching properties here.
    /// </summary>
    [Metadata(typeof(ThemeInvoiceSettingsMetadata))]
    public class InvoiceThemeParameters : ValidationObject
    {
        public bool HasLogo { get; set; }

        public bool HasTemporaryLogo { get; set; }

		public string Description { get; set; }

		public int LogoPosition { get; set; }

		public string ContactDetails { get; set; }

		public bool UseLetterPaperSize { get; set; }

        public string InvoiceTitle { get; set; }

		public string DraftInvoiceTitle { get; set; }

        public string InvoiceFooter { get; set; }
        public bool InvoicePrintCustomerLocation { get; set; }
        public bool InvoicePrintJobNumber { get; set; }
        public bool InvoicePrintJobAddress { get; set; }
        public bool InvoicePrintReference { get; set; }

        private bool _invoicePrintLines;
        public bool InvoicePrintLines
        {
            get { return _invoicePrintLines; }
            set { SetProperty(ref _invoicePrintLines, value, nameof(InvoicePrintLines)); }
        }

		public bool InvoicePrintQuantityAndUnitPrice { get; set; }

        public bool InvoicePrintQuantity { get; set; }

        public bool InvoicePrintUnitPrice { get; set; }

        public bool InvoicePrintTaxAmount { get; set; }

        public bool InvoicePrintAmount { get; set; }

        public bool InvoicePrintDiscount { get; set; }
        public bool InvoicePrintDescription { get; set; }

		public int InvoiceDescriptionPosition { get; set; }

		public bool InvoicePrintPaymentAdvice { get; set; }

        public bool InvoicePaymentRemindersDefault { get; set; }

        public int TemplateType { get; set; }
        public int AccentColour { get; set; }

        /// <summary>
        /// Both titles are required and capped at 30 characters; the properties not mirrored here
        /// get no rules from this class.
        /// </summary>
        public class ThemeInvoiceSettingsMetadata
        {
            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), "InvoiceTitle")]
            public string InvoiceTitle { get; set; }

            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), "DraftInvoiceTitle")]
            public string DraftInvoiceTitle { get; set; }
        }
	}
}
