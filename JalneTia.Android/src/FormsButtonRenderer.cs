/*
 * Turns off all-caps text on the native button after every element property change, so button
 * labels keep the case they were given.
 */
using System.ComponentModel;
using Android.Content;
using Microsoft.Maui.Controls.Compatibility.Platform.Android.AppCompat;

namespace JalneTia
{
    public class FormsButtonRenderer : ButtonRenderer
    {
        public FormsButtonRenderer(Context context) : base(context) { }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (base.Control == null)
                return;
            base.Control.SetAllCaps(false);
        }
    }
}
