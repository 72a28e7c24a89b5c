/*
 * A Xamarin.Forms button renderer for Android that turns off the platform's default all-caps text
 * on the native button each time a Forms property changes.
 */
using System.ComponentModel;
using Android.Content;
using Xamarin.Forms.Platform.Android;

namespace JalneTia
{
    public class FormsButtonRenderer : ButtonRenderer
    {
        public FormsButtonRenderer(Context context) : base(context)
        {
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            // Control can be null before the native button exists, so the caps setting waits for a
            // later property change.
            if (Control == null)
            {
                return;
            }
            //button text will now appear sentence case
            Control.SetAllCaps(false);
        }
    }
}
