/*
 * Status of a quote line group section, with None as zero.
 */
namespace Mellatra.Core.Application.Quotes;

public enum QuoteLineGroupSectionStatus
{
    None = 0,
    Option = 1,
    Accepted = 2,
    Declined = 3
}
