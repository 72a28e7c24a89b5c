/*
 * Analytics event payload: category, action and label strings with a numeric value.
 */
namespace Mellatra.Core.Infrastructure.Analytics.Request;

public class SendEventRequest
{
    public string Category { get; set; }
    public string Action { get; set; }
    public string Label { get; set; }
    public float Value { get; set; }
}
