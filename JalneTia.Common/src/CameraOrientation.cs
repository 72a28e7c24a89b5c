namespace JalneTia
{
    /// <summary>
    /// How far a camera image must be turned clockwise to stand upright, in degrees, as
    /// ImageProcessingHelper.Rotate takes it.
    /// </summary>
    public static class CameraOrientation
    {
        public const int Landscape0 = 0;
        public const int Portrait90 = 90;
        public const int Landscape180 = 180;
        public const int Portrait270 = 270;
    }
}
