/*
 * Turns an integer into its ordinal string form.
 */
using Mellatra.Core.Application.Loggers.Enumerations;

namespace Mellatra.Core.Application.Common.Helpers.Strings;

public interface INumberStringFormatter
{
    string ToOrdinalString(int number);
}
