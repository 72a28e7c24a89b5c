/*
 * Pairs an untyped navigation request with the stack navigation it belongs to.
 */
using Microsoft.Maui;

namespace JalneTia.Framework.Controls.Handlers.Models
{
    public class NavigationRequestQueueWrapper
    {
        public object NavigationRequest { get; set; }
        public IStackNavigation StackNavigation { get; set; }
    }
}
