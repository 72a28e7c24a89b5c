namespace JalneTia
{
    /// <summary>
    /// How tax is applied to the amounts of a document or contact, for pickers. Ids 1 to 3 are the
    /// stored methods; 4 and 5 are the exclusive and inclusive methods under domestic reverse
    /// charge, offered instead of 1 and 2 to contacts with DRC enabled.
    /// </summary>
    public class TaxCalculationMethod
    {
        public const int TaxIdExclusive = 1;
        public const int TaxIdInclusive = 2;
        public const int NoTaxIdNoTax = 3;
        public const int DomesticReverseChargeIdExclusive = 4;
        public const int DomesticReverseChargeIdInclusive = 5;

        public static TaxCalculationMethod[] All { get; } =
        {
            new TaxCalculationMethod(TaxIdExclusive), new TaxCalculationMethod(TaxIdInclusive), new TaxCalculationMethod(NoTaxIdNoTax)
        };

        public static TaxCalculationMethod[] AllWithDomesticReverseCharge { get; } =
        {
            new TaxCalculationMethod(DomesticReverseChargeIdExclusive), new TaxCalculationMethod(DomesticReverseChargeIdInclusive), All[2]
        };

        private TaxCalculationMethod(int id)
        {
            Id = id;
        }

        public int Id { get; }

        /// <summary>
        /// The display name in the current culture; the reverse charge variants add the reverse
        /// charge label to the name of their plain method.
        /// </summary>
        public string Description => Id switch
        {
            DomesticReverseChargeIdExclusive => $"{TaxHelper.GetTaxCalculationMethodDisplayName(TaxIdExclusive)} ({AppStrings.DomesticReverseChargedEnabled})",
            DomesticReverseChargeIdInclusive => $"{TaxHelper.GetTaxCalculationMethodDisplayName(TaxIdInclusive)} ({AppStrings.DomesticReverseChargedEnabled})",
            _ => TaxHelper.GetTaxCalculationMethodDisplayName(Id)
        };

        public override string ToString() => Description;
    }
}
