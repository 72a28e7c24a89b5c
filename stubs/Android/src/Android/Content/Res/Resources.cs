// Stands in for Android.Content.Res Resources, Theme, ColorStateList, Configuration and AssetManager (Mono.Android): values come from the head's resource XML through ResourceTable.
using System.Globalization;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Color = Android.Graphics.Color;

namespace Android.Content.Res
{
    public class Resources : Java.Lang.Object
    {
        static Resources _system;

        public Resources(AssetManager assets, DisplayMetrics metrics, Configuration config)
        {
            Assets = assets;
            DisplayMetrics = metrics ?? new DisplayMetrics();
            Configuration = config ?? new Configuration();
        }

        public static Resources System => _system ??= new Resources(ResourceTable.Assets, new DisplayMetrics(), new Configuration());

        public AssetManager Assets { get; }
        public DisplayMetrics DisplayMetrics { get; }
        public Configuration Configuration { get; }

        public Theme NewTheme() => new Theme(this);

        static string Name(int id) => ResourceTable.NameOf(id)?.Name ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));

        string Require(int id)
        {
            var n = ResourceTable.NameOf(id) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            return ResourceTable.Value(n.Type, n.Name) ?? throw new NotFoundException($"Resource {n.Type}/{n.Name} (0x{id:x}) has no value");
        }

        public string GetString(int id) => Require(id);
        public string GetString(int id, params Java.Lang.Object[] formatArgs) => GetString(id, formatArgs.Cast<object>().ToArray());
        public string GetString(int id, params object[] formatArgs) => JavaFormat.Format(Require(id), formatArgs);
        public Java.Lang.ICharSequence GetText(int id) => new Java.Lang.String(Require(id));
        public string GetQuantityString(int id, int quantity, params Java.Lang.Object[] formatArgs)
        {
            var n = ResourceTable.NameOf(id) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            var e = ResourceTable.Element("plurals", n.Name) ?? throw new NotFoundException(n.Name);
            var item = e.Elements("item").FirstOrDefault(i => (string)i.Attribute("quantity") == (quantity == 1 ? "one" : quantity == 0 ? "zero" : "other"))
                ?? e.Elements("item").FirstOrDefault(i => (string)i.Attribute("quantity") == "other");
            return JavaFormat.Format(item?.Value ?? "", formatArgs.Cast<object>().ToArray());
        }
        public string[] GetStringArray(int id) => (ResourceTable.Element("array", Name(id))?.Elements("item").Select(i => i.Value) ?? Enumerable.Empty<string>()).ToArray();
        public int GetInteger(int id) => int.Parse(Require(id), CultureInfo.InvariantCulture);
        public bool GetBoolean(int id) => bool.Parse(Require(id));

        /// <summary>
        /// Unlike Android, which resolves attribute references in a color state list against the
        /// given theme, this stub ignores the theme argument.
        /// </summary>
        public float GetDimension(int id) => ResourceTable.ToPixels(Require(id), DisplayMetrics);
        public int GetDimensionPixelSize(int id)
        {
            var f = GetDimension(id);
            var size = (int)(f >= 0 ? f + 0.5f : f - 0.5f);
            return size != 0 ? size : f == 0 ? 0 : f > 0 ? 1 : -1;
        }
        public int GetDimensionPixelOffset(int id) => (int)GetDimension(id);

        public Color GetColor(int id) => GetColor(id, null);
        public Color GetColor(int id, Theme theme)
        {
            var n = ResourceTable.NameOf(id);
            if (n != null && n.Value.Type == "color" && ResourceTable.Value("color", n.Value.Name) == null)
                return ColorStateList.FromResource(n.Value.Name)?.DefaultColor is int c ? new Color(c) : throw new NotFoundException(n.Value.Name);
            return ParseColor(Require(id));
        }
        public ColorStateList GetColorStateList(int id) => GetColorStateList(id, null);
        public ColorStateList GetColorStateList(int id, Theme theme)
        {
            var n = ResourceTable.NameOf(id) ?? throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
            var value = ResourceTable.Value(n.Type, n.Name);
            return value != null ? ColorStateList.ValueOf(ParseColor(value)) : ColorStateList.FromResource(n.Name) ?? throw new NotFoundException(n.Name);
        }

        internal static Color ParseColor(string value) => value.StartsWith("#") && value.Length is 4 or 5
            ? Color.ParseColor("#" + string.Concat(value.Substring(1).Select(ch => new string(ch, 2))))
            : Color.ParseColor(value);

        public Drawable GetDrawable(int id) => GetDrawable(id, null);
        public Drawable GetDrawable(int id, Theme theme) => DrawableLoader.Load(this, id);

        public int GetIdentifier(string name, string defType, string defPackage)
        {
            if (name.Contains('/'))
            {
                var (type, n, package) = ResourceTable.Parse(name);
                return ResourceTable.GetIdentifier(n, type ?? defType, package ?? defPackage);
            }
            return ResourceTable.GetIdentifier(name, defType, defPackage);
        }

        public string GetResourceName(int id) => ResourceTable.NameOf(id) is { } n ? $"{DeviceContext.Instance.PackageName}:{n.Type}/{n.Name}" : throw new NotFoundException("Resource ID #0x" + id.ToString("x"));
        public string GetResourceEntryName(int id) => Name(id);
        public string GetResourceTypeName(int id) => ResourceTable.NameOf(id)?.Type;

        public Stream OpenRawResource(int id) => ResourceTable.Open("raw", Name(id), ".mp3", ".wav", ".ogg", ".json", ".txt", ".html", ".png", ".xml", "") ?? throw new NotFoundException(Name(id));

        public class NotFoundException : Java.Lang.Exception
        {
            public NotFoundException() { }
            public NotFoundException(string message) : base(message) { }
        }

        public class Theme : Java.Lang.Object
        {
            internal Theme(Resources resources) { Resources = resources; }
            public Resources Resources { get; }
            public int AppliedStyle { get; private set; }
            /// <summary>
            /// Unlike Android, which merges the style's attributes into the theme, this stub only
            /// records the style id and ignores force.
            /// </summary>
            public void ApplyStyle(int resId, bool force) => AppliedStyle = resId;
            /// <summary>
            /// This stub always returns false and leaves outValue untouched, while Android looks
            /// the attribute up in the theme.
            /// </summary>
            public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs) => false;
        }
    }

    public class ColorStateList : Java.Lang.Object
    {
        readonly int[][] _states;
        readonly int[] _colors;

        public ColorStateList(int[][] states, int[] colors) { _states = states; _colors = colors; }

        public int DefaultColor => _colors.Length > 0 ? _colors[^1] : 0;
        public bool IsStateful => _states.Length > 1 || (_states.Length == 1 && _states[0].Length > 0);

        public int GetColorForState(int[] stateSet, int defaultColor)
        {
            stateSet ??= Array.Empty<int>();
            for (var i = 0; i < _states.Length; i++)
            {
                if (_states[i].All(s => s < 0 ? !stateSet.Contains(-s) : stateSet.Contains(s)))
                    return _colors[i];
            }
            return defaultColor;
        }

        public ColorStateList WithAlpha(int alpha) => new ColorStateList(_states, _colors.Select(c => (c & 0xFFFFFF) | (alpha << 24)).ToArray());

        public static ColorStateList ValueOf(Color color) => new ColorStateList(new[] { Array.Empty<int>() }, new int[] { color.ToArgb() });

        // A color/<name>.xml selector: items with android:color and android:state_* attributes.
        internal static ColorStateList FromResource(string name)
        {
            using var stream = ResourceTable.Open("color", name);
            if (stream == null)
                return null;
            var root = System.Xml.Linq.XDocument.Load(stream).Root;
            var states = new List<int[]>();
            var colors = new List<int>();
            foreach (var item in root.Elements("item"))
            {
                var colorAttr = item.Attributes().FirstOrDefault(a => a.Name.LocalName == "color")?.Value;
                if (colorAttr == null)
                    continue;
                var color = colorAttr.StartsWith("@") ? Resources.ParseColor(ResourceTable.Value("color", ResourceTable.Parse(colorAttr).Name) ?? "#00000000") : Resources.ParseColor(colorAttr);
                states.Add(item.Attributes().Where(a => a.Name.LocalName.StartsWith("state_")).Select(a =>
                {
                    var id = ResourceTable.GetIdentifier(Views.XmlAttributes.Camel(a.Name.LocalName), "attr", "android");
                    return a.Value == "true" ? id : -id;
                }).ToArray());
                colors.Add(color.ToArgb());
            }
            return new ColorStateList(states.ToArray(), colors.ToArray());
        }
    }

    [Flags]
    public enum UiMode { TypeNormal = 1, NightNo = 16, NightYes = 32, NightMask = 48, TypeMask = 15, NightUndefined = 0 }

    public enum Orientation { Undefined = 0, Portrait = 1, Landscape = 2, Square = 3 }

    public class Configuration : Java.Lang.Object
    {
        public Configuration() { }
        public Configuration(Configuration o) { Orientation = o.Orientation; UiMode = o.UiMode; FontScale = o.FontScale; ScreenWidthDp = o.ScreenWidthDp; ScreenHeightDp = o.ScreenHeightDp; Locale = o.Locale; }

        public Orientation Orientation { get; set; } = Orientation.Portrait;
        public UiMode UiMode { get; set; } = UiMode.TypeNormal | UiMode.NightNo;
        public float FontScale { get; set; } = 1f;
        public int ScreenWidthDp { get; set; } = 411;
        public int ScreenHeightDp { get; set; } = 843;
        public int SmallestScreenWidthDp { get; set; } = 411;
        public int DensityDpi { get; set; } = 420;
        /// <summary>
        /// Unlike Android, where a new Configuration starts with undefined orientation, zero font
        /// scale and unset sizes, this stub starts with fixed phone-like values.
        /// </summary>
        public Java.Util.Locale Locale { get; set; }
        /// <summary>
        /// This copy leaves out SmallestScreenWidthDp and DensityDpi, while Android's copy
        /// constructor copies every field.
        /// </summary>
        public bool IsNightModeActive => (UiMode & UiMode.NightMask) == UiMode.NightYes;
    }

    /// <summary>The app's assets: Assets/&lt;path&gt; embedded or beside the app.</summary>
    public class AssetManager : Java.Lang.Object
    {
        public Stream Open(string fileName)
        {
            var path = System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", fileName);
            if (System.IO.File.Exists(path))
                return System.IO.File.OpenRead(path);
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                string[] names;
                try { names = asm.GetManifestResourceNames(); } catch { continue; }
                var suffix = ("Assets." + fileName).Replace('/', '.').ToLowerInvariant();
                var match = names.FirstOrDefault(n => n.Replace('/', '.').Replace('\\', '.').ToLowerInvariant().EndsWith(suffix));
                if (match != null)
                    return asm.GetManifestResourceStream(match);
            }
            throw new Java.IO.FileNotFoundException(fileName);
        }

        public string[] List(string path)
        {
            var dir = System.IO.Path.Combine(AppContext.BaseDirectory, "Assets", path);
            return Directory.Exists(dir) ? Directory.EnumerateFileSystemEntries(dir).Select(System.IO.Path.GetFileName).ToArray() : Array.Empty<string>();
        }
    }
}
