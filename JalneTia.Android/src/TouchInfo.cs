/*
 * Holds a view together with a touch location; both properties stay settable after construction.
 */
using Android.Views;
using System.Drawing;

namespace JalneTia
{
    public class TouchInfo
    {
        public View View { get; set; }
        public PointF Location { get; set; }
        public TouchInfo(View view, PointF location)
        {
            View = view;
            Location = location;
        }
    }
}
