/*
 * Message with the id of a newly added tax rate.
 */
namespace Mellatra.Core.Application.Messaging.Models.Settings;

public class TaxRateAddedMessage : BaseMessage
{
    public Guid TaxRateId { get; set; }
}
