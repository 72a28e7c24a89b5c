using System;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Enumerations;

namespace Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Models
{
    /// <summary>
    /// Action sheet option.
    /// </summary>
    public class ActionSheetOption
    {
        /// <summary>
        /// Gets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption { get; }

        /// <summary>
        /// Gets the action.
        /// </summary>
        /// <value>The action.</value>
        public Action Action { get; }

        /// <summary>
        /// Gets the type.
        /// </summary>
        /// <value>The type.</value>
        public ActionSheetOptionType Type { get; }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Models.ActionSheetOption"/> class.
        /// </summary>
        /// <param name="caption">Caption.</param>
        /// <param name="action">Action.</param>
        /// <param name="type">Type.</param>
        public ActionSheetOption(
            string caption,
            Action action = null,
            ActionSheetOptionType type = ActionSheetOptionType.Other)
        {
            // Only the caption is required; a null action is allowed, so whoever runs the option
            // must check Action before invoking it.
            Caption = caption;
            Action = action;
            // Defaults to Other when no type is given, so a caller building a plain option need
            // only pass the caption.
            Type = type;
        }
    }
}
