using System.Collections.Generic;
using System.Windows.Input;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Models;

namespace Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Request
{
    /// <summary>
    /// Graphical action sheet request.
    /// </summary>
    public class GraphicalActionSheetRequest
    {
        /// <summary>
        /// Gets the buttons.
        /// </summary>
        /// <value>The buttons.</value>
        public List<GraphicalActionSheetButton> Buttons { get; set; }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        /// <value>The cancel command.</value>
        public ICommand CancelCommand { get; set; }
    }
}
