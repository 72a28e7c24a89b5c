using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// Geo bounds.
    /// </summary>
    public class GeoBounds
    {

        /// <summary>
        /// Gets the South-West corner.
        /// </summary>
        /// <value>The south west.</value>
        public GeoLocation SouthWest { get; set; }

        /// <summary>
        /// Gets the North-East corner.
        /// </summary>
        /// <value>The north east.</value>
        public GeoLocation NorthEast { get; set; }

        /// <summary>
        /// Gets the South-East corner (derived).
        /// </summary>
        /// <value>The south east.</value>
        public GeoLocation SouthEast { get; set; }

        /// <summary>
        /// Gets the North-West corner (derived).
        /// </summary>
        /// <value>The north west.</value>
        public GeoLocation NorthWest { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public bool IsEmpty
        {
            get
            {
                // Only SouthWest is checked. The other corners are expected to be set together
                // with it, as AddLocation and Inflate do.
                return SouthWest == null;
            }
        }

        /// <summary>
        /// Gets a value indicating whether these <see cref="T:JalneTia.GeoBounds"/> are valid.
        /// </summary>
        /// <value><c>true</c> if this instance is valid; otherwise, <c>false</c>.</value>
        public bool IsValid
        {
            get
            {
                // The empty check must come first, because the corner checks below dereference the
                // corners.
                if (IsEmpty)
                {
                    return false;
                }
                if (!SouthWest.IsValid)
                {
                    return false;
                }
                if (!NorthEast.IsValid)
                {
                    return false;
                }
                if (!SouthEast.IsValid)
                {
                    return false;
                }
                if (!NorthWest.IsValid)
                {
                    return false;
                }
                // A single point gives zero width and height, which still counts as valid. A
                // negative size can follow from Inflate with negative amounts.
                if (Width < 0)
                {
                    return false;
                }
                if (Height < 0)
                {
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Gets the width in degrees.
        /// </summary>
        /// <value>The width.</value>
        public double Width
        {
            get
            {
                if (IsEmpty)
                {
                    return 0;
                }
                // Degrees east minus west. For example, west 151.1 and east 151.3 give 0.2.
                return SouthEast.Longitude - SouthWest.Longitude;
            }
        }

        /// <summary>
        /// Gets the height in degrees.
        /// </summary>
        /// <value>The height.</value>
        public double Height
        {
            get
            {
                if (IsEmpty)
                {
                    return 0;
                }
                // SouthEast shares SouthWest's latitude, so this is north edge minus south edge.
                return NorthEast.Latitude - SouthEast.Latitude;
            }
        }

        /// <summary>
        /// Gets the width in metres.
        /// </summary>
        /// <value>The width in metres.</value>
        public double WidthInMetres
        {
            get
            {
                if (IsEmpty)
                {
                    return 0;
                }
                // Measured along the southern edge.
                return SouthEast.DistanceTo(SouthWest);
            }
        }

        /// <summary>
        /// Gets the height in metres.
        /// </summary>
        /// <value>The height in metres.</value>
        public double HeightInMetres
        {
            get
            {
                if (IsEmpty)
                {
                    return 0;
                }
                return SouthEast.DistanceTo(NorthEast);
            }
        }

        /// <summary>
        /// Gets the centre.
        /// </summary>
        /// <value>The centre.</value>
        public GeoLocation Centre
        {
            get
            {
                if (IsEmpty)
                {
                    return null;
                }
                // Midpoint in degrees. For example, south -34.0 with height 0.2 gives a centre
                // latitude of -33.9.
                double latitude = SouthWest.Latitude + (Height / 2);
                double longitude = SouthWest.Longitude + (Width / 2);
                return new GeoLocation(latitude, longitude);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:JalneTia.GeoBounds"/> class.
        /// </summary>
        public GeoBounds()
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="T:JalneTia.GeoBounds"/> class.
        /// </summary>
        /// <param name="locations">Locations.</param>
        public GeoBounds(IEnumerable<GeoLocation> locations)
        {
            // An empty sequence leaves the bounds empty. A null element throws in AddLocation when
            // it is cloned.
            foreach (var location in locations)
            {
                AddLocation(location);
            }
        }

        /// <summary>
        /// Adds a specified location.
        /// </summary>
        /// <param name="location">Location.</param>
        public void AddLocation(GeoLocation location)
        {
            if (IsEmpty)
            {
                // Corners are clones, so the in-place min/max updates below change the bounds' own
                // copies, not the caller's location.
                SouthWest = location.Clone();
                NorthEast = location.Clone();
            }
            else
            {
                SouthWest.Latitude = Math.Min(SouthWest.Latitude, location.Latitude);
                SouthWest.Longitude = Math.Min(SouthWest.Longitude, location.Longitude);
                NorthEast.Latitude = Math.Max(NorthEast.Latitude, location.Latitude);
                NorthEast.Longitude = Math.Max(NorthEast.Longitude, location.Longitude);
            }
            // SouthEast and NorthWest are always rebuilt after a change and never adjusted in
            // place.
            UpdateSouthEastAndNorthWest();
        }

        /// <summary>
        /// Inflate geo bounds by specified metres.
        /// </summary>
        /// <param name="latitudeMetres">Latitude metres.</param>
        /// <param name="longitudeMetres">Longitude metres.</param>
        public void Inflate(double latitudeMetres, double longitudeMetres)
        {
            // An empty box stays empty, since there is no corner to move.
            if (IsEmpty)
            {
                return;
            }
            // Each corner moves outward by half the amount, so the box grows by the full figure.
            // For example, 200 moves the south and north edges 100 each.
            var halfLatitudeMetres = latitudeMetres / 2;
            var halfLongitudeMetres = longitudeMetres / 2;
            SouthWest.Offset(-halfLatitudeMetres, -halfLongitudeMetres);
            NorthEast.Offset(halfLatitudeMetres, halfLongitudeMetres);
            // The derived corners must follow the moved SouthWest and NorthEast.
            UpdateSouthEastAndNorthWest();
        }

        private void UpdateSouthEastAndNorthWest()
        {
            SouthEast = new GeoLocation(SouthWest.Latitude, NorthEast.Longitude);
            NorthWest = new GeoLocation(NorthEast.Latitude, SouthWest.Longitude);
        }

        /// <summary>
        /// To the string.
        /// </summary>
        /// <returns>The string.</returns>
        public override string ToString()
        {
            return string.Format(
                    "[GeoBounds: SouthWest={0}, NorthEast={1}, SouthEast={2}, NorthWest={3}]",
                    SouthWest, NorthEast, SouthEast, NorthWest);
        }

        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:JalneTia.GeoBounds"/>.
        /// </summary>
        /// <param name="obj">The <see cref="T:System.Object"/> to compare with the current <see cref="T:JalneTia.GeoBounds"/>.</param>
        /// <returns><c>true</c> if the specified <see cref="T:System.Object"/> is equal to the current
        /// <see cref="T:JalneTia.GeoBounds"/>; otherwise, <c>false</c>.</returns>
        public override bool Equals(object obj)
        {
            var bounds = obj as GeoBounds;
            if (bounds == null)
            {
                return false;
            }
            // Two empty bounds compare equal.
            if (IsEmpty && bounds.IsEmpty)
            {
                return true;
            }
            if (IsEmpty || bounds.IsEmpty)
            {
                return false;
            }
            if (bounds.SouthWest.Equals(SouthWest) &&
                bounds.NorthEast.Equals(NorthEast) &&
                bounds.SouthEast.Equals(SouthEast) &&
                bounds.NorthWest.Equals(NorthWest))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Serves as a hash function for a <see cref="T:JalneTia.GeoBounds"/> object.
        /// </summary>
        /// <returns>A hash code for this instance that is suitable for use in hashing algorithms and data structures such as a hash table.</returns>
        public override int GetHashCode()
        {
            // The text lists the same four corners that Equals compares, and empty bounds all
            // produce the same text.
            return ToString().GetHashCode();
        }
    }
}
