using Mellatra.Core.Presentation.UserInterfaces.Dialogs.Models;

namespace Mellatra.Core.Presentation.UserInterfaces.Dialogs.Request
{
    /// <summary>
    /// Confirm dialog request.
    /// </summary>
    public class ConfirmDialogRequest
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the positive button.
        /// </summary>
        /// <value>The positive button.</value>
        public ConfirmDialogOptionButton PositiveButton { get; set; }

        /// <summary>
        /// Gets or sets the negative button.
        /// </summary>
        /// <value>The negative button.</value>
        public ConfirmDialogOptionButton NegativeButton { get; set; }

        /// <summary>
        /// Gets or sets the neutral button.
        /// </summary>
        /// <value>The neutral button.</value>
        public ConfirmDialogOptionButton NeutralButton { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this
        /// <see cref="T:Mellatra.Core.Presentation.UserInterfaces.Dialogs.Request.ConfirmDialogRequest"/> enable tap outside to cancel.
        /// </summary>
        /// <value><c>true</c> if enable tap outside to cancel; otherwise, <c>false</c>.</value>
        public bool EnableTapOutsideToCancel { get; set; }
    }
}
