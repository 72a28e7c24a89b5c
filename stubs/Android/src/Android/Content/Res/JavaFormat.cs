// Stands in for java.util.Formatter as Android's getString(id, args) uses it: %s, %d, %f, %n$s, %.2f, %%.
using System.Globalization;
using System.Text.RegularExpressions;

namespace Android.Content.Res
{
    static class JavaFormat
    {
        static readonly Regex Spec = new Regex(@"%(?:(\d+)\$)?([-#+ 0,(]*)(\d+)?(?:\.(\d+))?([sSdfxXcbBeEn%])");

        public static string Format(string format, object[] args)
        {
            var next = 0;
            return Spec.Replace(format, m =>
            {
                var conv = m.Groups[5].Value;
                if (conv == "%")
                    return "%";
                if (conv == "n")
                    return "\n";
                var index = m.Groups[1].Success ? int.Parse(m.Groups[1].Value) - 1 : next++;
                // A missing argument becomes null here, which prints "null" for %s;
                // java.util.Formatter throws MissingFormatArgumentException instead.
                var arg = index < args.Length ? args[index] : null;
                if (arg is Java.Lang.Object jo && arg is not Java.Lang.String)
                    arg = jo is Java.Lang.Number n ? n.DoubleValue() : jo.ToString();
                var precision = m.Groups[4].Success ? int.Parse(m.Groups[4].Value) : -1;
                var text = conv switch
                {
                    "d" => Convert.ToInt64(arg, CultureInfo.InvariantCulture).ToString(m.Groups[2].Value.Contains(',') ? "N0" : "D", CultureInfo.CurrentCulture),
                    "f" => Convert.ToDouble(arg, CultureInfo.InvariantCulture).ToString("F" + (precision < 0 ? 6 : precision), CultureInfo.CurrentCulture),
                    "e" or "E" => Convert.ToDouble(arg, CultureInfo.InvariantCulture).ToString(conv + (precision < 0 ? 6 : precision), CultureInfo.CurrentCulture),
                    "x" or "X" => Convert.ToInt64(arg, CultureInfo.InvariantCulture).ToString(conv),
                    "c" => Convert.ToChar(arg).ToString(),
                    "b" or "B" => (arg is bool b ? b : arg != null).ToString().ToLowerInvariant(),
                    "S" => (arg?.ToString() ?? "null").ToUpperInvariant(),
                    _ => arg?.ToString() ?? "null",
                };
                if (conv is "s" or "S" && precision >= 0 && text.Length > precision)
                    text = text.Substring(0, precision);
                if (m.Groups[3].Success)
                {
                    var width = int.Parse(m.Groups[3].Value);
                    text = m.Groups[2].Value.Contains('-') ? text.PadRight(width) : text.PadLeft(width, m.Groups[2].Value.Contains('0') ? '0' : ' ');
                }
                return text;
            });
        }
    }
}
