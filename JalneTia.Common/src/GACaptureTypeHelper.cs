
/*
 * Maps a GACaptureType value to a fixed readable label, with one switch case for each known value.
 */
namespace JalneTia
{
    public class GACaptureTypeHelper
    {
        public static string GetGACaptureTypeValue(GACaptureType captureType)
        {
            string strGaValue = string.Empty;
            switch (captureType)
            {
                case GACaptureType.DataLoadTime:
                    strGaValue = "Data Load Time";
                    break;
                case GACaptureType.ScreenLoadTime:
                    strGaValue = "Screen Load Time";
                    break;
                case GACaptureType.ViewLoadTimer:
                    strGaValue = "View Load Time";
                    break;
                // Catches any other value, including integers cast to GACaptureType, so every path
                // assigns a label and the initial empty string is never returned.
                default:
                    strGaValue = "Undefined Load Time";
                    break;
            }

            return strGaValue;
        }
    }
}
