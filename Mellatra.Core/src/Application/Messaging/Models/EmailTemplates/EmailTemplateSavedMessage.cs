/*
 * Message with the optional id of a saved email template.
 */
namespace Mellatra.Core.Application.Messaging.Models.EmailTemplates;

public class EmailTemplateSavedMessage : BaseMessage
{
    public Guid? Id { get; set; }
}
