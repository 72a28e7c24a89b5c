/*
 * Maps a ListItemAccessoryType to the drawable shown at a row's edge: Gone gives null, Invisible a
 * transparent drawable that paints nothing, and Arrow and Tick their own drawables.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;

namespace JalneTia
{
    public class ListItemAccessoryTypeHelper
    {
        public static Drawable GetImageForItemAccessoryType(Context context, ListItemAccessoryType accessoryType)
        {
            switch (accessoryType)
            {
                case ListItemAccessoryType.Gone:
                    return null;
                case ListItemAccessoryType.Invisible:
                    return new ColorDrawable(Color.Transparent);
                case ListItemAccessoryType.Arrow:
                    return new ArrowAccessoryDrawable(context);
                case ListItemAccessoryType.Tick:
                    return new TickAccessoryDrawable(context);
                default:
                    // Values outside the four listed cases, such as an integer cast to the enum,
                    // end here.
                    throw new ArgumentException("systemAccessoryType");
            }
        }
    }
}
