using Android.Content;
using Android.Views;

namespace JalneTia
{
    /// <summary>
    /// An empty view that only takes up the room its layout parameters give it, e.g. the gap
    /// between action sheet buttons or the padding between tool bar items.
    /// </summary>
    public class Spacer : View
    {
        public Spacer(Context context) : base(context)
        {
        }
    }
}
