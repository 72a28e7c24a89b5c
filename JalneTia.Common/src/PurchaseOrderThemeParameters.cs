/*
 * Carries the purchase order print options as plain auto-properties, which raise no change
 * notifications themselves. The nested metadata class, attached through the Metadata attribute,
 * holds the validation and description attributes for the two title properties.
 */
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    /// <summary>
    /// Print settings for purchase orders. Both titles are required and hold at most 30 characters
    /// each.
    /// </summary>
    [Metadata(typeof(ThemePurchaseOrderSettingsMetadata))]
    public class PurchaseOrderThemeParameters : ValidationObject
    {
        /// <summary>
        /// The flags with Print in their names each switch one item of the printed purchase order
        /// on or off.
        /// </summary>
        public bool HasLogo { get; set; }
        public bool HasTemporaryLogo { get; set; }
        public int LogoPosition { get; set; }
        public string PurchaseOrderTitle { get; set; }
        public string DraftPurchaseOrderTitle { get; set; }
        public string PurchaseOrderFooter { get; set; }
        public bool PurchaseOrderPrintJobNumber { get; set; }
        public bool PurchaseOrderPrintJobAddress { get; set; }
        public bool PurchaseOrderPrintReference { get; set; }
        public bool PurchaseOrderPrintQuantity { get; set; }
        public bool PurchaseOrderPrintUnitPrice { get; set; }
        public bool PurchaseOrderPrintDiscount { get; set; }
        public bool PurchaseOrderPrintAmount { get; set; }
        public bool PurchaseOrderPrintDescription { get; set; }
        public int PurchaseOrderDescriptionPosition { get; set; }
        public bool PurchaseOrderPrintProductCode { get; set; }
        public int TemplateType { get; set; }

        /// <summary>
        /// This class exists only to carry attributes; its properties match the titles on the outer
        /// class by name and hold no data.
        /// </summary>
        public class ThemePurchaseOrderSettingsMetadata
        {
            /// <summary>
            /// Description maps the field to the AppStrings entry of the same name, for use as its
            /// display name.
            /// </summary>
            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), "PurchaseOrderTitle")]
            public string PurchaseOrderTitle { get; set; }

            [ValueRequired]
            [Length(30)]
            [Description(typeof(AppStrings), "DraftPurchaseOrderTitle")]
            public string DraftPurchaseOrderTitle { get; set; }
        }
    }
}
