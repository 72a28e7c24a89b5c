// Stand-in for CommunityToolkit.Maui.Core's AlertDefaults: the text and background colours and text size that
// toasts and snackbars use when the caller sets none.
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Core
{
    public static class AlertDefaults
    {
        public const double FontSize = 14;
        public const double CharacterSpacing = 0.0;

        public static Color TextColor { get; } = Colors.Black;
        public static Color BackgroundColor { get; } = Color.FromRgb(211, 211, 211);
    }
}
