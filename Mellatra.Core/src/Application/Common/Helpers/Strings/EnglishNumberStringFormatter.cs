/*
 * Builds English ordinal strings such as 1st, 22nd and 113th from the last two digits.
 */
namespace Mellatra.Core.Application.Common.Helpers.Strings;

public class EnglishNumberStringFormatter : INumberStringFormatter
{
    public string ToOrdinalString(int number)
    {
        var suffix = "";

        var unit = number % 10;
        // A tens digit of 1 forces "th". For example, 112 gives tens 1 and so 112th, while 122
        // gives tens 2 and unit 2, so 122nd.
        var tens = (int)Math.Floor((double)number / 10) % 10;
        
        if (tens == 1)
        {
            suffix = "th";
        }
        else
        {
            suffix = unit switch
            {
                1 => "st",
                2 => "nd",
                3 => "rd",
                _ => "th"
            };
        }

        return $"{number}{suffix}";
    }
}
