using System;
using System.Windows.Input;

namespace Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Models
{
    /// <summary>
    /// Graphical action sheet button.
    /// </summary>
    public class GraphicalActionSheetButton
    {
        /// <summary>
        /// Gets the caption text.
        /// </summary>
        /// <value>The caption.</value>
        public string Caption { get; }

        /// <summary>
        /// Gets the icon glyph.
        /// </summary>
        /// <value>The icon glyph.</value>
        public string IconGlyph { get; }

        /// <summary>
        /// Gets the command.
        /// </summary>
        /// <value>The command.</value>
        public ICommand Command { get; }

        /// <summary>
        /// Initializes a new instance of the
        /// <see cref="T:Mellatra.Core.Presentation.UserInterfaces.ActionSheets.Models.GraphicalActionSheetButton"/>
        /// class.
        /// </summary>
        /// <param name="caption">Caption.</param>
        /// <param name="iconGlyph">Icon glyph.</param>
        /// <param name="command">Command.</param>
        public GraphicalActionSheetButton(string caption, string iconGlyph, ICommand command)
        {
            // Empty strings are rejected as well as null, even though the exception thrown is
            // ArgumentNullException in both cases.
            if (string.IsNullOrEmpty(caption))
            {
                throw new ArgumentNullException("caption");
            }

            if (string.IsNullOrEmpty(iconGlyph))
            {
                throw new ArgumentNullException("iconGlyph");
            }

            Caption = caption;
            IconGlyph = iconGlyph;
            // All three arguments are checked before the object is built, so a button with no
            // caption, icon or command can never exist.
            Command = command ?? throw new ArgumentNullException("command");
        }
    }
}
