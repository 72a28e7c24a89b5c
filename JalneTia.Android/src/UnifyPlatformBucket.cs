/*
 * Names the legacy SharedPreferences bucket and lists its keys for the migration step in the base
 * class.
 */
using System.Linq;
using Android.Content;
using Mellatra.Core.Application.Migration.Steps.Base;
using Mellatra.Core.Infrastructure.SharedPreferences.Interfaces;

namespace JalneTia;

public class UnifyPlatformBucket : BaseUnifyPlatformBucket
{
    public UnifyPlatformBucket(ISharedPreferencesService sharedPreferencesService) : base(sharedPreferencesService)
    {
    }

    public override string LegacyPlatformBucketName => "com.mellatrahq.jalnetia";

    protected override List<string> GetAllLegacyKeys()
    {
        // With no current activity, the bucket is null and the method returns an empty list.
        var legacyPlatformBucket = Microsoft.Maui.ApplicationModel.Platform.CurrentActivity?.GetSharedPreferences(LegacyPlatformBucketName, FileCreationMode.Private);
        // Only the key names are returned, as a fresh list. The stored values are left for the
        // base class to read.
        return (legacyPlatformBucket?.All?.Keys ?? Array.Empty<string>()).ToList();
    }
}
