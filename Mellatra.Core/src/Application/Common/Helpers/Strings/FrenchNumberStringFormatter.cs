/*
 * Builds French ordinals: 1 becomes 1er, and every other number takes "e", as in 2e.
 */
namespace Mellatra.Core.Application.Common.Helpers.Strings;

public class FrenchNumberStringFormatter : INumberStringFormatter
{
    public string ToOrdinalString(int number)
    {
        var suffix = number == 1 ? "er" : "e";
        
        return $"{number}{suffix}";
    }
}
