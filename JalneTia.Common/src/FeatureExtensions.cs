/*
 * Turns a list of feature items into a Feature-to-enabled lookup; ToDictionary throws if a feature
 * appears twice.
 */
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public static class FeatureExtensions
    {
        public static Dictionary<Feature, bool> ConvertToDictionary(this List<FeatureToggleHelper.FeatureItem> items)
        {
            return items.ToDictionary(f => f.Feature, f => f.IsEnabled);
        }
    }
}
