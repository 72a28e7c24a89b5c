/*
 * Creates the native switch with its context wrapped in the SwitchKeepTextColor theme, so
 * attributes from that style override the surrounding theme for this SwitchCompat.
 */
using Android.Content;
using Android.Views;
using AndroidX.AppCompat.Widget;
using Microsoft.Maui.Controls.Compatibility.Platform.Android.AppCompat;

namespace JalneTia
{
    public class DroidSwitchRenderer : SwitchRenderer
    {
        public DroidSwitchRenderer(Context context)
            : base(context)
        {
        }

        protected override SwitchCompat CreateNativeControl()
        {
            return new SwitchCompat(new ContextThemeWrapper(Context, Resource.Style.SwitchKeepTextColor));
        }
    }
}
