/*
 * A text-generation request that adds nothing beyond GenerateTextRequest's task context, entity
 * type and entity id.
 */
namespace JalneTia.Common.Application.TextAssistant.Models;

public class EstimateDescriptionRequest : GenerateTextRequest;
