namespace JalneTia.Common.Application.TextAssistant.Interfaces;

using Enums;
using Models;

/// <summary>
/// Both async operations return a TextAssistantResult. The analytics events are separate void
/// calls, so sending an event is the caller's own step after ImproveAsync or
/// GenerateEstimateDescriptionAsync. The improve event takes the shortcut, the entity type and the
/// task context, while the generate event takes only the entity type and the context.
/// </summary>
public interface ITextAssistantService
{
	/// <summary>
	/// Improves description, email.
	/// </summary>
	/// <param name="request"><see cref="ImproveWritingRequest"/>.</param>
	/// <returns>An instance of <see cref="TextAssistantResult" />. Containing the improved description.</returns>
	Task<TextAssistantResult> ImproveAsync(ImproveWritingRequest request);

	/// <summary>
	/// Sends event to analytics.
	/// </summary>
	/// <param name="shortcut">Action of improvement. E.g Elaborate, format</param>
	/// <param name="entityType">The entity to be improved</param>
	/// <param name="taskContext">An in-app tab for which improvement is performed. E.g Description, Email</param>
	void SendImproveWritingAnalyticsEvent(ImproveWritingShortcut shortcut, EntityType entityType, TaskContext taskContext);

	/// <summary>
	/// Generates a description for an estimate using the provided request parameters.
	/// </summary>
	/// <param name="request">The request object containing the necessary information to generate the estimate description.</param>
	/// <returns>A task representing the asynchronous operation that returns the generated estimate description.</returns>
	Task<TextAssistantResult> GenerateEstimateDescriptionAsync(EstimateDescriptionRequest request);

	/// <summary>
	/// Sends an analytics event for generating a description with the specified entity type and task context.
	/// </summary>
	/// <param name="entityType">The type of entity for which the description is being generated.</param>
	/// <param name="taskContext">The task context in which the description is being generated.</param>
	void SendGenerateDescriptionAnalyticsEvent(EntityType entityType, TaskContext taskContext);
}
