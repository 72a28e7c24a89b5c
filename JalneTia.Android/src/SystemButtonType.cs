namespace JalneTia
{
    /// <summary>
    /// System button image type.
    /// </summary>
    public enum SystemButtonImagePosition
    {
        /// <summary>
        /// Image should be located on the left side of the title.
        /// </summary>
        Left,

        /// <summary>
        /// Image should be located on the right side of the title.
        /// </summary>
        Right,
    }

    /// <summary>
    /// System button type.
    /// </summary>
    public enum SystemButtonType
    {
        /// <summary>
        /// Caller should use default title.
        /// </summary>
        None,

        /// <summary>
        /// These members have no explicit values, so they number on from None = 0 in declaration
        /// order. Inserting or reordering a member shifts every later value wherever the number is
        /// stored or compared.
        /// </summary>
        Default,
        Primary,
        ModernPrimary,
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
        Preview,
        CircleArrowLeft,
        CircleArrowRight
    }
}
