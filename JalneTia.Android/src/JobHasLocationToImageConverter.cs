/*
 * Turns a boolean "has location" value into one of two map-marker drawables. Both drawables are
 * loaded once in the constructor and reused for every conversion, and conversion back throws
 * NotSupportedException.
 */
using Android.Content;
using Android.Graphics.Drawables;
using System;

namespace JalneTia
{
    public class JobHasLocationToImageConverter : ITypeConverter
    {
        Drawable _addressIdentifiedIcon;
        Drawable _addressUnknownIcon;

        public JobHasLocationToImageConverter(Context context)
        {
            _addressIdentifiedIcon = context.Resources.GetDrawable(Resource.Drawable.ic_fa_map_marker_alt_solid_44);
            _addressUnknownIcon = context.Resources.GetDrawable(Resource.Drawable.ic_fa_map_marker_exclamation_solid_44);
        }

        public object Convert(object value)
        {
            // The unboxing cast throws if value is null or is not a bool; true gives the
            // identified icon and false the unknown one.
            var hasLocation       = (bool)value;
            return (hasLocation == false) ? _addressUnknownIcon : _addressIdentifiedIcon;
        }

        public object ConvertBack(object value)
        {
            throw new NotSupportedException();
        }
    }
}
