/*
 * Lets CompactButton apply its Padding on Android in pixels, by appending a Padding action to the
 * shared button mapper once, on behalf of every handler.
 */
using Microsoft.Maui.Handlers;

namespace JalneTia
{
    public class CompactButtonHandler : ButtonHandler
    {
        public CompactButtonHandler()
        {
            RegisterPropertyHandlers();
        }
        public CompactButtonHandler(Microsoft.Maui.IPropertyMapper mapper) : base(mapper)
        {
            RegisterPropertyHandlers();
        }
        public CompactButtonHandler(Microsoft.Maui.IPropertyMapper mapper, Microsoft.Maui.CommandMapper commandMapper) : base(mapper, commandMapper)
        {
            RegisterPropertyHandlers();
        }

        private static bool s_paddingMapped;

        private void RegisterPropertyHandlers()
        {
            // Appended once so the existing Padding mapping still runs for every button.
            if (s_paddingMapped)
            {
                return;
            }
            s_paddingMapped = true;
            ButtonHandler.Mapper.AppendToMapping("Padding", OnPaddingChanged);
        }

        /// <summary>
        /// Other buttons keep the padding set by the base mapping.
        /// </summary>
        private void OnPaddingChanged(IButtonHandler handler, Microsoft.Maui.IButton button)
        {
            if (button is not CompactButton compact)
            {
                return;
            }

            // Each side is truncated to int before conversion, so a padding of 4.6 counts as 4
            // dips; SetPadding takes pixels in the order left, top, right, bottom.
            var padding = compact.Padding;

            ((Android.Views.View)handler.PlatformView).SetPadding(
                GraphicsHelper.ConvertDipsToPixel((int)padding.Left),
                GraphicsHelper.ConvertDipsToPixel((int)padding.Top),
                GraphicsHelper.ConvertDipsToPixel((int)padding.Right),
                GraphicsHelper.ConvertDipsToPixel((int)padding.Bottom));
        }
    }
}
