/*
 * Turns a boolean binding value into one of two map-marker drawables. The constructor loads both
 * icons once from the context's resources, and Convert only picks between them. ConvertBack
 * throws, so the binding can only flow from the source to the view.
 */
using Android.Content;
using Android.Graphics.Drawables;

namespace JalneTia
{
    public class JobHasLocationToImageConverter : ITypeConverter
    {
        private Drawable _addressIdentifiedIcon;
        private Drawable _addressUnknownIcon;

        public JobHasLocationToImageConverter(Context context)
        {
            _addressIdentifiedIcon = context.Resources.GetDrawable(Resource.Drawable.ic_map_marker_multiple_white_24dp);
            _addressUnknownIcon = context.Resources.GetDrawable(Resource.Drawable.ic_map_marker_off_gray_24dp);
        }
        #region ITypeConverter Members

        public object Convert(object value)
        {
            // The unboxing cast throws if the value is null or not a bool. True yields the
            // identified-address icon and false the unknown-address icon.
            bool hasLocation = (bool)value;

            if (!hasLocation)
                return _addressUnknownIcon;
            
            return _addressIdentifiedIcon;
        }

        public object ConvertBack(object value)
        {
            throw new System.NotSupportedException();
        }

        #endregion
    }
}
