using System;
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;


namespace JalneTia
{
    /// <summary>
    /// Geo Coordinates utility class
    /// </summary>
    public static class GeoHelper
    {
        /// <summary>
        /// Converts speed in metres per second to a caption of kilometres per hour.
        /// </summary>
        /// <returns>The to KP h caption.</returns>
        /// <param name="speed">Speed.</param>
        public static string SpeedToKPHCaption(double speed)
        {
            // Exactly -1 marks an unknown speed. The 3.6 factor turns metres per second into km/h,
            // so 10 gives 36 kph.
            if (speed == -1)
            {
                return string.Format(AppStrings.SpeedCaption, AppStrings.Unknown);
            }
            var roundedSpeed = (int)Math.Round(speed * 3.6);
            return string.Format(AppStrings.SpeedCaption, roundedSpeed.ToString() + " kph");
        }

        /// <summary>
        /// Converts speed in metres per second to a caption of miles per hour.
        /// </summary>
        /// <returns>The to MP h caption.</returns>
        /// <param name="speed">Speed.</param>
        public static string SpeedToMPHCaption(double speed)
        {
            if (speed == -1)
            {
                return string.Format(AppStrings.SpeedCaption, AppStrings.Unknown);
            }

            // The 2.23694 factor turns metres per second into mph, so 10 gives 22 mph.
            int roundedSpeed = (int)System.Math.Round(speed * 2.23694);
            return String.Format(AppStrings.SpeedCaption, roundedSpeed.ToString() + " mph");
        }

        /// <summary>
        /// Converts course to compass caption.
        /// </summary>
        /// <returns>The to caption.</returns>
        /// <param name="course">Course.</param>
        public static string CourseToCaption(double course)
        {
            if (course < 0 || course > 360)
            {
                return string.Format(AppStrings.CourseCaption, AppStrings.Unknown);
            }
            var compassPoints = new string[]
            {
                AppStrings.North,
                AppStrings.NorthEast,
                AppStrings.East,
                AppStrings.SouthEast,
                AppStrings.South,
                AppStrings.SouthWest,
                AppStrings.West,
                AppStrings.NorthWest,
                AppStrings.North
            };
            // Nine entries with North repeated give eight 45-degree divisions, keeping the index
            // for 360 in range. Math.Round rounds halves to even, so 112.5 gives 2.5, which becomes 2
            // (East).
            double compassDivision = 360.0 / (compassPoints.Length - 1);
            int point = (int)Math.Round(course / compassDivision);
            string pointCaption = compassPoints[point];
            return string.Format(AppStrings.CourseCaption, pointCaption);
        }

        /// <summary>
        /// Converts accuracy to caption.
        /// </summary>
        /// <returns>The to caption.</returns>
        /// <param name="accuracy">Accuracy.</param>
        public static string AccuracyToCaption(double accuracy)
        {
            if (accuracy < 0)
            {
                return string.Format(AppStrings.AccuracyCaption, AppStrings.Unknown);
            }

            // Below 20 is high, from 20 up to 200 is medium, and 200 or more is low. Negative
            // values were reported as unknown above.
            if (accuracy < 20)
            {
                return string.Format(AppStrings.AccuracyCaption, AppStrings.HighAccuracy);
            }
            else if (accuracy < 200)
            {
                return string.Format(AppStrings.AccuracyCaption, AppStrings.MediumAccuracy);
            }
            else
            {
                return string.Format(AppStrings.AccuracyCaption, AppStrings.LowAccuracy);
            }
        }

        /// <summary>
        /// Returns null when location access is not authorized, the destination is empty, or the
        /// lookup fails. Otherwise it prefers the in-traffic duration text and falls back to plain
        /// duration, which may itself be null.
        /// </summary>
        public async static Task<string> GetTimeToDestinationString(string destination)
        {

            if (!ServiceManager.LocationService.IsAuthorized)
            {
                return null;
            }

            if (string.IsNullOrEmpty(destination))
            {
                return null;
            }

            var info = await MappingRequests.GetDistanceInfo(destination);
            if (info == null || info.IsError)
            {
                return null;
            }
            return info.Element?.DurationInTraffic?.Text ?? info.Element?.Duration?.Text;
        }

    }
}
