/*
 * Role of an action sheet option, with Other as the default.
 */
namespace Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Enumerations;

public enum ActionSheetOptionType
{
    Other,
    Cancel,
    Destructive
}
