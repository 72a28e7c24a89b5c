using Android.Widget;
using Microsoft.Maui.Controls.Platform;

namespace JalneTia
{
    /// <summary>
    /// Android side of NoUnderlineEffect: the input's background, which draws the underline, is
    /// removed while the effect is attached and put back when it is detached.
    /// </summary>
    public class NoUnderlinePlatformEffect : PlatformEffect
    {
        Android.Graphics.Drawables.Drawable _originalBackground;

        protected override void OnAttached()
        {
            if (Control is not global::Android.Widget.EditText editText)
                return;

            _originalBackground = editText.Background;
            editText.Background = null;
        }

        protected override void OnDetached()
        {
            if (Control is global::Android.Widget.EditText editText && _originalBackground != null)
                editText.Background = _originalBackground;
        }
    }
}
