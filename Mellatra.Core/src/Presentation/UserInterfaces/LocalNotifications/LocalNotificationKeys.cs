namespace Mellatra.Core.Presentation.UserInterfaces.LocalNotifications
{
    /// <summary>
    /// Local notification keys.
    /// </summary>
    public static class LocalNotificationKeys
    {
        /// <summary>
        /// Gets the identifier.
        /// </summary>
        /// <value>The identifier.</value>
        public static string Id
        {
            get
            {
                // These key strings are the names the notification payload is read and written
                // under; changing one breaks notifications already scheduled with the old name.
                return "localnotification_identifier";
            }
        }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public static string Type
        {
            get
            {
                return "localnotification_type";
            }
        }

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public static string Title
        {
            get
            {
                // Title and message use short unprefixed names, unlike the identifier and type
                // keys, so they can clash with other payload entries that use the same plain
                // words.
                return "title";
            }
        }

        /// <summary>
        /// Gets the message.
        /// </summary>
        /// <value>The message.</value>
        public static string Message
        {
            get
            {
                return "message";
            }
        }
    }
}
