using System.Windows.Input;

namespace Mellatra.Core.Presentation.UserInterfaces.Dialogs.Models
{
    /// <summary>
    /// Confirm dialog option button.
    /// </summary>
    public class ConfirmDialogOptionButton
    {
        /// <summary>
        /// Gets or sets the caption.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption { get; set; }

        /// <summary>
        /// Gets or sets the command.
        /// </summary>
        /// <value>The command.</value>
        public ICommand Command { get; set; }

        /// <summary>
        /// Gets or sets the command parameter.
        /// </summary>
        /// <value>The command parameter.</value>
        public object CommandParameter { get; set; }
    }
}
