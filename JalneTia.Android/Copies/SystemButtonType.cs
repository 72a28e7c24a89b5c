/*
 * Lists the preset kinds of system button, from role styles such as Primary, Danger and Cancel to
 * action kinds such as Add, Search and Filter.
 */
namespace JalneTia
{
    public enum SystemButtonType
    {
        /// <summary>
        /// None comes first and so has the value zero, which makes it the default for an unset
        /// field.
        /// </summary>
        None,
        Default,
        Primary,
        Success,
        Danger,
        Done,
        Save,
        Cancel,
        Back,
        Forward,
        Add,
        Delete,
        Action,
        Refresh,
        Search,
        List,
        Attachment,
        Filter,
        AddCircleBlue,
        OK,
        Next,
        AddItem,
        DefaultGrey,
        DarkBackButton,
        Option,
        Preview
    }
}
