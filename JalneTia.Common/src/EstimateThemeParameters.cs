/*
 * Holds the settings that shape a printed quote: logo flags and position, contact details, paper
 * size, titles, footer, and a set of boolean flags choosing which parts and columns print. Every
 * value is a plain auto property except EstimatePrintLines, which goes through ValidationObject's
 * SetProperty. Validation rules are supplied by the nested metadata class named in the Metadata
 * attribute, and they cover only the two titles.
 */
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    /// <summary>
    /// Print settings for quotes. Both titles are required and hold at most 30 characters each.
    /// </summary>
    [Metadata(typeof(EstimateThemeParameters.ThemeQuoteSettingsMetadata))]
    public class EstimateThemeParameters : ValidationObject
    {
        #region Fields
        private bool _estimatePrintLines;
        #endregion Fields

        #region Properties
        public bool HasLogo { get; set; }
        public bool HasTemporaryLogo { get; set; }
        public string Description { get; set; }
        public int LogoPosition { get; set; }
        public string ContactDetails { get; set; }
        public bool UseLetterPaperSize { get; set; }
        public string EstimateTitle { get; set; }
        public string DraftEstimateTitle { get; set; }
        public string EstimateFooter { get; set; }
        public bool EstimatePrintCustomerLocation { get; set; }
        public bool EstimatePrintJobNumber { get; set; }
        public bool EstimatePrintJobAddress { get; set; }
        public bool EstimatePrintReference { get; set; }
        /// <summary>
        /// Only this property raises change notification. The others do not update bindings when
        /// they are set.
        /// </summary>
        public bool EstimatePrintLines
        {
            get { return _estimatePrintLines; }
            set { SetProperty(ref _estimatePrintLines, value); }
        }
        /// <summary>
        /// This flag is independent of EstimatePrintQuantity and EstimatePrintUnitPrice. Nothing in
        /// this class keeps the three consistent.
        /// </summary>
        public bool EstimatePrintQuantityAndUnitPrice { get; set; }
        public bool EstimatePrintQuantity { get; set; }
        public bool EstimatePrintUnitPrice { get; set; }
        public bool EstimatePrintAmount { get; set; }
        public bool EstimatePrintDiscount { get; set; }
        public bool EstimatePrintDescription { get; set; }
        public int EstimateDescriptionPosition { get; set; }
        public bool EstimatePrintGroups { get; set; }
        public bool EstimatePrintGroupDetail { get; set; }
        public bool EstimatePrintGroupTotal { get; set; }
        public bool EstimateRemindersDefault { get; set; }
        public int TemplateType { get; set; }
        public int AccentColour { get; set; }
        #endregion Properties

        /// <summary>
        /// The Metadata attribute on the outer class names this class. It carries attributes for
        /// EstimateTitle and DraftEstimateTitle and repeats their property names.
        /// </summary>
        public class ThemeQuoteSettingsMetadata
        {
            /// <summary>
            /// The Description attribute takes a resource type and a key, so the display text comes
            /// from AppStrings.
            /// </summary>
            [ValueRequired, Length(30), Description(typeof(AppStrings), "EstimateTitle")]
            public string EstimateTitle { get; set; }

            [ValueRequired, Length(30), Description(typeof(AppStrings), "DraftEstimateTitle")]
            public string DraftEstimateTitle { get; set; }
        }
    }
}
