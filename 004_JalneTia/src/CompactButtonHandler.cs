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

        private void RegisterPropertyHandlers()
        {
            // Add replaces any existing Padding mapping instead of appending to it.
            ButtonHandler.Mapper.Add("Padding", OnPaddingChanged);
        }

        private void OnPaddingChanged(IButtonHandler handler, Microsoft.Maui.IButton button)
        {
            if (button is not CompactButton compact)
            {
                return;
            }

            var padding = compact.Padding;

            // Padding is in dips and each side is truncated before conversion, so a left padding
            // of 4.7 becomes 4 dips and is then converted to pixels.
            ((Android.Views.View)handler.PlatformView).SetPadding(
                GraphicsHelper.ConvertDipsToPixel((int)padding.Left),
                GraphicsHelper.ConvertDipsToPixel((int)padding.Top),
                GraphicsHelper.ConvertDipsToPixel((int)padding.Right),
                GraphicsHelper.ConvertDipsToPixel((int)padding.Bottom));
        }
    }
}
