using System.Reflection;
using System.Runtime.Serialization;

namespace Mellatra.Core.Extensions;

/// <summary>
/// Reverse lookup from serialized text to enum member.
/// </summary>
public static class EnumExtensions
{
    /// <summary>
    /// Converts string value to enum value based on <see cref="EnumMemberAttribute"/>
    /// value when presented.
    /// </summary>
    /// <typeparam name="T">Target enum type.</typeparam>
    /// <param name="value">String to convert.</param>
    /// <returns>Enum value.</returns>
    public static T ToEnum<T>(this string value)
    {
        // Only members carrying an EnumMember value can match; member names themselves are never
        // compared.
        var enumType = typeof(T);
        var names = Enum.GetNames(enumType);
        foreach (var name in names)
        {
            var attribute = ((EnumMemberAttribute[])enumType.GetField(name)
                .GetCustomAttributes(typeof(EnumMemberAttribute), true))
                .FirstOrDefault();

            // Comparison is exact and case-sensitive; the first matching member wins when values
            // repeat.
            if (attribute != null && attribute.Value == value)
            {
                return (T)Enum.Parse(enumType, name);
            }
        }

        // Unmatched and null input throw instead of returning a default.
        throw new NotSupportedException($"{value} could not be matched in {enumType}");
    }
}
