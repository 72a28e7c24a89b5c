/*
 * Serializes nullable dates in Microsoft date format, keeping their clock time whatever their time
 * zone kind; reading is not supported.
 */
using Newtonsoft.Json;

namespace Mellatra.Core.Infrastructure.Network.Models.Converters;

public class DateTimeIgnoreTimeZoneJsonConverter : JsonConverter<DateTime?>
{
    public override void WriteJson(JsonWriter writer, DateTime? value, JsonSerializer serializer)
    {
        if (!value.HasValue)
        {
            return;
        }

        writer.DateFormatHandling = DateFormatHandling.MicrosoftDateFormat;
        writer.DateTimeZoneHandling = DateTimeZoneHandling.Utc;

        // Re-tagging the ticks as Unspecified makes the UTC handling keep them as they are, so a
        // local 10:00 goes out as 10:00 UTC and is not shifted.
        writer.WriteValue(new DateTime(value.Value.Ticks, DateTimeKind.Unspecified));
    }

    public override DateTime? ReadJson(JsonReader reader, Type objectType, DateTime? existingValue, bool hasExistingValue, JsonSerializer serializer)
    {
        throw new NotSupportedException();
    }

    public override bool CanRead => false;
}
