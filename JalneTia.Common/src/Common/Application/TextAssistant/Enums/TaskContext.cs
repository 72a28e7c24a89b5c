namespace JalneTia.Common.Application.TextAssistant.Enums;

using System.ComponentModel;

/// <summary>
/// The task context. What we trying to improve or modify.
/// </summary>
public enum TaskContext
{
	/// <summary>
	/// In context of job's quote and invoice description.
	/// </summary>
	[Description("Description")]
	Description = 1,

	/// <summary>
	/// In context of email.
	/// </summary>
	[Description("Email")]
	Email = 2
}
