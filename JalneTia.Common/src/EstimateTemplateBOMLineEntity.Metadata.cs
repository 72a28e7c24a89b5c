using Newtonsoft.Json;

namespace JalneTia
{
    /// <summary>
    /// A bill of material line in an estimate template
    /// mapped to the EstimateTemplateBOMLine table in the database
    /// </summary>
    public partial class EstimateTemplateBOMLineEntity : Entity
    {
        /// <summary>
        /// Metadata class to help with localization
        /// </summary>
        public class EstimateTemplateBOMLineEntityMetadata 
        {
            /// <summary>
            /// A description of the product
            /// </summary>
            [ValueRequired]
            [Length(1000)]
            [Description(typeof(AppStrings), "Description")]
            public string Description { get; set; }

            /// <summary>
            /// The tax rate description
            /// </summary>
            [ValueRequired]
            [Description(typeof(AppStrings), "TaxRate")]
            public string TaxRateDescription { get; set; }
        }
    }
}
