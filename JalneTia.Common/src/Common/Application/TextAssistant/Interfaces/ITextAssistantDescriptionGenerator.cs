namespace JalneTia.Common.Application.TextAssistant.Interfaces;

using Models;

/// <summary>
/// Per the remarks, Save runs before generating. A caller should check CanGenerateDescription, then
/// Validate, then Save, and only then call GenerateDescription. GenerateDescription throws
/// TextAssistantException when the description lacks enough information.
/// </summary>
public interface ITextAssistantDescriptionGenerator
{
	/// <summary>
	/// Get value indicating whether the current description target can generate a description by AI.
	/// </summary>
	/// <returns><see langword="true"/>, if it can; otherwise, <see langword="false"/>.</returns>
	bool CanGenerateDescription { get; }

	/// <summary>
	/// Validates the target description whether it's has enough information to generate a description by AI.
	/// </summary>
	/// <returns><see langword="true"/>, if it is; otherwise, <see langword="false"/>.</returns>
	bool Validate();

	/// <summary>
	/// Saves the target description.
	/// </summary>
	/// <returns><see langword="true"/>, if the target is saved; otherwise, <see langword="false"/>.</returns>
	/// <remarks>This method will be used to save the target before generating a description by AI.</remarks>
	Task<bool> Save();

	/// <summary>
	/// Generates a description by AI.
	/// </summary>
	/// <returns>An instance of <see cref="TextAssistantResult" />. Containing the generated description.</returns>
	/// <exception cref="TextAssistantException">Thrown if the description has not enough information.</exception>
	Task<TextAssistantResult> GenerateDescription();
}
