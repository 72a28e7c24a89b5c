/*
 * Request for the writing-improvement flow, holding a Context string, entity type, task context
 * and chosen shortcut. It does not derive from GenerateTextRequest and has no entity id.
 */
using JalneTia.Common.Application.TextAssistant.Enums;

namespace JalneTia.Common.Application.TextAssistant.Models;

public class ImproveWritingRequest
{   
    public string Context { get; set; }
    public EntityType EntityType { get; set; }
    public TaskContext TaskContext { get; set; }
    public ImproveWritingShortcut Shortcut { get; set; }
}
