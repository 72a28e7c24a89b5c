
namespace JalneTia;
public static class TaxHelper
{
    /// <summary>
    /// Returns the tax portion, rounded. Exclusive: 100 at 0.1 gives 10. Inclusive: 110 at 0.1
    /// gives 110 / 1.1 * 0.1 = 10. Other methods give 0.
    /// </summary>
    public static decimal CalculateTax(decimal value, decimal rate, int taxCalculationMethod)
    {
        decimal tax = default;
        switch (taxCalculationMethod)
        {
            case TaxCalculationMethod.TaxIdExclusive: // Treat @value as @AmountExcludingTax
                tax = (value * rate).Round();
                break;
            case TaxCalculationMethod.TaxIdInclusive: // Treat @value as @AmountIncludingTax:
                // @AmountIncludingTax = @AmountExcludingTax * (1 + @rate)
                decimal onePlusRate = decimal.One + rate;
                // Dividing before multiplying keeps the result exact for the common case, 110 /
                // 1.1 = 100 then 10.
                tax = (value / onePlusRate * rate).Round();
                break;
            case TaxCalculationMethod.NoTaxIdNoTax: // For NoTax, no tax
                break;
        }

        return tax;
    }

    /// <summary>
    /// Changes a price from one method to another. Inclusive to anything removes tax at sourceRate;
    /// anything to inclusive adds tax at destRate; all other pairs return value unchanged.
    /// </summary>
    public static decimal ConvertToTaxCalculationMethod(decimal value, decimal sourceRate, decimal destRate, int sourceTaxCalculationMethod, int destTaxCalculationMethod)
    {
        decimal result = value;
        if (destTaxCalculationMethod != sourceTaxCalculationMethod)
        {
            // We have to do it by calculating tax and compensating for it since we can't seem to find an algebararic way to do this calculation inverval
            // then recalculating the tax based on the new tax rate and applying this to our value
            if (sourceTaxCalculationMethod == TaxCalculationMethod.TaxIdInclusive)
            {
                // If @SourceTaxCalculationMethodId <> @DestTaxCalculationMethodId AND @SourceTaxCalculationMethodId = TaxCalculationMethod.TaxIdInclusive then
                // @OriginalAmountInclGst=(@Value/(@PreviousRate +1))*(@PreviousRate +1)
                // @OriginalTaxAmount = @Value - @OriginalAmountInclGst
                decimal taxAmount = CalculateTax(value, sourceRate, TaxCalculationMethod.TaxIdInclusive);
                // 110 inclusive at 0.1 becomes 100.
                result = value - taxAmount;
            }
            else if (destTaxCalculationMethod == TaxCalculationMethod.TaxIdInclusive)
            {
                // If @DestTaxCalculationMethodId <> @SourceTaxCalculationMethodId AND @DestTaxCalculationMethodId = TaxCalculationMethod.TaxIdInclusive then
                // @fPrice=@Price + ((@Price *@newTaxRate * @sourceTaxRate)/1)
                decimal taxAmount = CalculateTax(value, destRate, TaxCalculationMethod.TaxIdExclusive);
                // 100 exclusive at 0.1 becomes 110.
                result = value + taxAmount;
            }
        }

        return result;
    }

    public static decimal RemoveTax(decimal value, decimal rate, int taxCalculationMethod)
    {
        // Both rates are the same, so this just strips tax from an inclusive price.
        return ConvertToTaxCalculationMethod(value, rate, rate, taxCalculationMethod, TaxCalculationMethod.TaxIdExclusive);
    }

    public static decimal AddTax(decimal value, decimal rate, int taxCalculationMethod)
    {
        return ConvertToTaxCalculationMethod(value, rate, rate, TaxCalculationMethod.TaxIdExclusive, taxCalculationMethod);
    }

    public static string GetTaxCalculationMethodDisplayName(int taxCalculationMethod)
    {
        return taxCalculationMethod switch
        {
            TaxCalculationMethod.TaxIdExclusive => AppStrings.TaxCalculationMethodTaxIdExclusive,
            TaxCalculationMethod.TaxIdInclusive => AppStrings.TaxCalculationMethodTaxIdInclusive,
            TaxCalculationMethod.NoTaxIdNoTax => AppStrings.TaxCalculationMethodIdNoTax,
            _ => throw new NotSupportedException($@"Unknown TaxCalculationMethodId {taxCalculationMethod}")
        };
    }

    /// <summary>
    /// The label of a line's amount, by its document's tax calculation method (plain Amount while it has none).
    /// </summary>
    public static string GetAmountLabelText(int? taxCalculationMethod)
    {
        return taxCalculationMethod switch
        {
            TaxCalculationMethod.TaxIdExclusive => AppStrings.AmountTaxExclusive,
            TaxCalculationMethod.TaxIdInclusive => AppStrings.AmountTaxInclusive,
            TaxCalculationMethod.NoTaxIdNoTax => AppStrings.AmountNoTax,
            _ => AppStrings.Amount
        };
    }

    /// <summary>
    /// Matching ignores case and surrounding whitespace; a null name throws from Trim.
    /// </summary>
    public static bool TryToGetTaxCalculationMethodIdFromDisplayName(string taxCalculationMethodDisplayName, out int result)
    {
        taxCalculationMethodDisplayName = taxCalculationMethodDisplayName.Trim().ToLower();
        int[] possibleTaxCalculationMethodIds =
        {
            TaxCalculationMethod.TaxIdExclusive, TaxCalculationMethod.TaxIdInclusive,
            TaxCalculationMethod.NoTaxIdNoTax
        };
        foreach (int taxCalculationMethodId in possibleTaxCalculationMethodIds)
        {
            if (taxCalculationMethodDisplayName == GetTaxCalculationMethodDisplayName(taxCalculationMethodId).ToLower())
            {
                result = taxCalculationMethodId;
                return true;
            }
        }
        result = 0;
        return false;
    }

    /// <summary>
    /// The rate arguments are fractions, e.g. 0.1, not whole percentages: 120 inclusive at 0.2 with
    /// cisRate 0.2 gives 100 * 0.2 = 20. Unlike CalculateTax, the result is not rounded.
    /// </summary>
    public static decimal CalculateCISLineDeductionAmount
        (
        decimal amount,
        decimal taxRatePercentage,
        int taxCalculationMethodId,
        decimal cisRate)
    {
        // If TaxCalculationMethod Inclusive, set amount to exclusive of tax
        decimal amountExGst =
            taxCalculationMethodId == TaxCalculationMethod.TaxIdInclusive
                ? amount / (1 + taxRatePercentage)
                : amount;

        // apply the CIS
        return amountExGst * cisRate;
    }
}
