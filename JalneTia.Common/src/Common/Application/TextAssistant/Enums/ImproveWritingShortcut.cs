/*
 * Improve-writing actions, each carrying a Description attribute with its display text.
 */
namespace JalneTia.Common.Application.TextAssistant.Enums;

using System.ComponentModel;

public enum ImproveWritingShortcut
{
	[Description("Improve Writing")]
	ImproveWriting = 1,

	/// <summary>
	/// Members without a value follow on from 1, so SpellingGrammar is 2 and Summarise is 8.
	/// </summary>
	[Description("Spelling & Grammar")]
	SpellingGrammar,

	[Description("Tone: Professional")]
	ToneProfessional,

	[Description("Tone: Friendly")]
	ToneFriendly,

	[Description("Tone: Direct")]
	ToneDirect,

	[Description("Format")]
	Format,

	[Description("Elaborate")]
	Elaborate,

	[Description("Summarise")]
	Summarise
}
