using Android.Content.Res;
using Mellatra.Core.Infrastructure.Devices.Interfaces;
using Mellatra.Core.Infrastructure.Devices.Models.Enumerations;

namespace JalneTia
{
    /// <summary>
    /// The screen size category from the device configuration's smallest width in dp
    /// (Android's small, normal, large and xlarge buckets).
    /// </summary>
    public class ScreenService : IScreenService
    {
        public ScreenSizeCategories GetScreenSizeCategory()
        {
            var configuration = Android.App.Application.Context.Resources.Configuration;
            var smallestWidth = configuration.SmallestScreenWidthDp;

            if (smallestWidth >= 720)
                return ScreenSizeCategories.ExtraLarge;
            if (smallestWidth >= 600)
                return ScreenSizeCategories.Large;
            if (smallestWidth >= 320)
                return ScreenSizeCategories.Normal;
            return ScreenSizeCategories.Small;
        }
    }
}
