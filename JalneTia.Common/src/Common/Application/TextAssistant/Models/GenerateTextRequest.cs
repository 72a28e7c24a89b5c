/*
 * Abstract base for text-generation requests, naming the task context and the entity, by type and
 * id, that the text concerns.
 */
using JalneTia.Common.Application.TextAssistant.Enums;

namespace JalneTia.Common.Application.TextAssistant.Models;

public abstract class GenerateTextRequest
{
    public TaskContext TaskContext { get; set; }
    public EntityType EntityType  { get; set; }
    public Guid EntityId          { get; set; }
}
