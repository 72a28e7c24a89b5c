/*
 * Holds one queued marker: its icon, location, annotation and that annotation's runtime type.
 */
using System;
using Android.Graphics;

namespace JalneTia.Views.Map
{
    public class MapMarker
    {
        public Bitmap Icon { get; set; }
        public GeoLocation Location { get; set; }
        public Type Type { get; set; }
        public IMapAnnotation Annotation { get; set; }
    }
}
