
/*
 * Applies a work type's billing interval and billing minimum to an hour value, and lists the
 * values offered for those two settings.
 */
namespace JalneTia;

public static class WorkTypeHelper
{
    public static decimal ApplyRoundingAndMinimumPeriodRules(WorkTypeEntity workType, decimal value)
    {
        decimal result = value;
        // The hours go through double and TimeSpan to DateTimeHelper.Ceiling with the interval,
        // then back to decimal.
        if (workType.BillingRoundingInterval != null)
        {
            // ReSharper disable once PossibleInvalidOperationException
            TimeSpan interval = TimeSpan.FromHours(workType.BillingRoundingInterval.Value);
            result = Convert.ToDecimal(DateTimeHelper.Ceiling(TimeSpan.FromHours(Convert.ToDouble(result)), interval).TotalHours);
        }

        // Applied after the interval, so the minimum wins even when it is not a multiple of the
        // interval. For example, 1.1 hours with a 2-hour minimum gives 2.
        if (workType.BillingMinimumPeriod != null)
        {
            // ReSharper disable once PossibleInvalidOperationException
            var minimumDuration = Convert.ToDecimal(workType.BillingMinimumPeriod.Value);
            if (result < minimumDuration)
            {
                result = minimumDuration;
            }
        }

        return result;
    }

    public static IEnumerable<double> BillingMinimumValues
    {
        get
        {
            // Values climb in steps of about 0.0833 up to 3, then in steps of 0.25 up to 8.
            return new[] { 0.08333333333333333, 0.16666666666666666, 0.25, 0.3333333333333333, 0.4166666666666667, 0.5, 0.5833333333333334, 0.6666666666666666, 0.75, 0.8333333333333334, 0.9166666666666666, 1, 1.0833333333333333, 1.1666666666666667, 1.25, 1.3333333333333333, 1.4166666666666667, 1.5, 1.5833333333333333, 1.6666666666666667, 1.75, 1.8333333333333333, 1.9166666666666667, 2, 2.0833333333333335, 2.1666666666666665, 2.25, 2.3333333333333335, 2.4166666666666665, 2.5, 2.5833333333333335, 2.6666666666666665, 2.75, 2.8333333333333335, 2.9166666666666665, 3, 3.25, 3.5, 3.75, 4, 4.25, 4.5, 4.75, 5, 5.25, 5.5, 5.75, 6, 6.25, 6.5, 6.75, 7, 7.25, 7.5, 7.75, 8 };
        }
    }

    public static IEnumerable<double> BillingRoundingValues
    {
        // The first twelve entries, from about 0.0833 up to 1.
        get { return BillingMinimumValues.Take(12); }
    }
}
