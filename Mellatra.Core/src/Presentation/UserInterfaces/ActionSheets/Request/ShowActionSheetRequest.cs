using System.Collections.Generic;
using Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Models;

namespace Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Request
{
    /// <summary>
    /// Show action sheet request.
    /// </summary>
    public class ShowActionSheetRequest
    {
        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the options.
        /// </summary>
        /// <value>The options.</value>
        public IEnumerable<ActionSheetOption> Options { get; set; }
    }
}
