// Stands in for Android's compiled resource table (resources.arsc): maps the app's Resource class ids to names and reads values and layouts from the head's Resources/ XML, embedded or on disk.
using System.Reflection;
using System.Xml.Linq;

namespace Android.Content.Res
{
    /// <summary>Conventions: the app's ids come from a class named Resource (or its base ResourceConstant) with nested
    /// Id, Layout, String ... classes of int constants (Android.Resource for the framework). Files are Resources/layout/&lt;name&gt;.xml,
    /// Resources/values/*.xml, Resources/drawable/&lt;name&gt;.* either embedded in an assembly (any manifest name
    /// ending in .Resources.layout.&lt;name&gt;.xml or Resources/layout/&lt;name&gt;.xml) or in a Resources folder in
    /// the app's directory or any folder above it; ANDROID_RES_DIR names the folder outright.</summary>
    public static class ResourceTable
    {
        static readonly object Gate = new object();
        static Dictionary<int, (string Type, string Name)> _names;
        static Dictionary<string, int> _ids;
        static Dictionary<string, XElement> _values;
        static readonly Dictionary<string, int> GeneratedIds = new Dictionary<string, int>();
        static List<string> _diskRoots;

        internal static AssetManager Assets { get; } = new AssetManager();

        /// <summary>Extra Resources folders (e.g. given by a host or a test).</summary>
        public static List<string> SearchFolders { get; } = new List<string>();

        /// <summary>Assemblies holding the app's Resource class or embedded resources (found automatically when loaded).</summary>
        public static List<Assembly> Assemblies { get; } = new List<Assembly>();

        /// <summary>App resource names are case-sensitive, as aapt keeps them (the head has both id/toolBar and id/ToolBar);
        /// framework names are matched without case, since Android.Resource spells them in Pascal case (id/content is Id.Content).</summary>
        static string Key(string type, string name, bool framework = false)
        {
            name = name.Replace('.', '_');
            return (framework ? "android:" : "") + type.ToLowerInvariant() + "/" + (framework ? name.ToLowerInvariant() : name);
        }

        static IEnumerable<Assembly> Candidates() => Assemblies.Concat(AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic)).Distinct();

        static void EnsureIds()
        {
            lock (Gate)
            {
                if (_names != null)
                    return;
                _names = new Dictionary<int, (string, string)>();
                _ids = new Dictionary<string, int>();
                foreach (var asm in Candidates())
                {
                    Type[] types;
                    try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                    foreach (var t in types.Where(t => (t.Name == "Resource" || t.Name == "ResourceConstant") && !t.IsNested))
                    {
                        var framework = t == typeof(Android.Resource);
                        for (var owner = t; owner != null && owner != typeof(object); owner = owner.BaseType)
                        foreach (var nested in owner.GetNestedTypes())
                        {
                            var type = TypeName(nested.Name);
                            foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                            {
                                var id = (int)f.GetValue(null);
                                var key = Key(type, f.Name, framework);
                                _ids.TryAdd(key, id);
                                if (!framework || !_names.ContainsKey(id))
                                    _names.TryAdd(id, (type, f.Name));
                            }
                        }
                    }
                }
            }
        }

        static string TypeName(string nested) => nested switch
        {
            "Attribute" => "attr",
            "Dimension" => "dimen",
            "Animation" => "anim",
            _ => nested.ToLowerInvariant(),
        };

        /// <summary>Forgets what was read (after a host adds folders or assemblies).</summary>
        public static void Reset()
        {
            lock (Gate)
            {
                _names = null;
                _values = null;
                _diskRoots = null;
            }
        }

        public static (string Type, string Name)? NameOf(int id)
        {
            EnsureIds();
            return _names.TryGetValue(id, out var n) ? n : null;
        }

        public static int GetIdentifier(string name, string type, string package = null)
        {
            EnsureIds();
            var key = Key(type, name, package == "android");
            return _ids.TryGetValue(key, out var id) ? id : 0;
        }

        /// <summary>Resolves "@+id/x", "@id/x", "@android:id/x" to an id; ids no Resource class names get a fresh one.</summary>
        public static int ResolveId(string reference)
        {
            var (type, name, package) = Parse(reference);
            var id = GetIdentifier(name, type ?? "id", package);
            if (id != 0)
                return id;
            lock (GeneratedIds)
            {
                // aapt fixes every id at build time. Here, each unknown one gets the next number
                // on first request: 0x7f7f0001, then 0x7f7f0002, and so on. The key drops "@+", so
                // "@+id/x" and "@id/x" share a single id.
                if (!GeneratedIds.TryGetValue(reference.Replace("@+", "@"), out id))
                    GeneratedIds[reference.Replace("@+", "@")] = id = 0x7f7f0000 + GeneratedIds.Count + 1;
                return id;
            }
        }

        internal static (string Type, string Name, string Package) Parse(string reference)
        {
            var r = reference.TrimStart('@', '?').Replace("+", "");
            string package = null;
            var colon = r.IndexOf(':');
            if (colon >= 0)
            {
                package = r.Substring(0, colon);
                r = r.Substring(colon + 1);
            }
            var slash = r.IndexOf('/');
            return slash < 0 ? (null, r, package) : (r.Substring(0, slash), r.Substring(slash + 1), package);
        }

        static List<string> DiskRoots()
        {
            if (_diskRoots != null)
                return _diskRoots;
            var roots = new List<string>(SearchFolders);
            var env = System.Environment.GetEnvironmentVariable("ANDROID_RES_DIR");
            if (!string.IsNullOrEmpty(env))
                roots.Add(env);
            for (var dir = new DirectoryInfo(AppContext.BaseDirectory); dir != null; dir = dir.Parent)
            {
                var candidate = System.IO.Path.Combine(dir.FullName, "Resources");
                if (Directory.Exists(System.IO.Path.Combine(candidate, "values")) || Directory.Exists(System.IO.Path.Combine(candidate, "layout")))
                {
                    roots.Add(candidate);
                    break;
                }
            }
            return _diskRoots = roots;
        }

        /// <summary>The file of a resource (e.g. "layout", "confirm_dialog"), read from an embedded resource or disk.</summary>
        public static Stream Open(string folder, string name, params string[] extensions)
        {
            if (extensions.Length == 0)
                extensions = new[] { ".xml" };
            foreach (var ext in extensions)
            {
                var suffix = ("Resources." + folder + "." + name + ext).ToLowerInvariant();
                foreach (var asm in Candidates())
                {
                    string[] names;
                    try { names = asm.GetManifestResourceNames(); } catch { continue; }
                    var match = names.FirstOrDefault(n => n.Replace('/', '.').Replace('\\', '.').ToLowerInvariant().EndsWith(suffix));
                    if (match != null)
                        return asm.GetManifestResourceStream(match);
                }
                foreach (var root in DiskRoots())
                {
                    var dir = System.IO.Path.Combine(root, folder);
                    if (!Directory.Exists(dir))
                        continue;
                    var file = Directory.EnumerateFiles(dir).FirstOrDefault(f => string.Equals(System.IO.Path.GetFileName(f), name + ext, StringComparison.OrdinalIgnoreCase));
                    if (file != null)
                        return System.IO.File.OpenRead(file);
                }
            }
            return null;
        }

        static Dictionary<string, XElement> Values()
        {
            lock (Gate)
            {
                if (_values != null)
                    return _values;
                var values = new Dictionary<string, XElement>();
                var docs = new List<XDocument>();
                foreach (var asm in Candidates())
                {
                    string[] names;
                    try { names = asm.GetManifestResourceNames(); } catch { continue; }
                    foreach (var n in names.Where(n => n.Replace('/', '.').Replace('\\', '.').ToLowerInvariant().Contains("resources.values.") && n.EndsWith(".xml", StringComparison.OrdinalIgnoreCase)))
                        using (var s = asm.GetManifestResourceStream(n))
                            docs.Add(XDocument.Load(s));
                }
                foreach (var root in DiskRoots())
                {
                    // Only the unqualified values folder is read. Folders such as values-night or
                    // values-es, which Android would choose by device configuration, are never
                    // read, and the first definition of a name wins.
                    var dir = System.IO.Path.Combine(root, "values");
                    if (Directory.Exists(dir))
                        docs.AddRange(Directory.EnumerateFiles(dir, "*.xml").Select(f => XDocument.Load(f)));
                }
                foreach (var e in docs.SelectMany(d => d.Root?.Elements() ?? Enumerable.Empty<XElement>()))
                {
                    var name = (string)e.Attribute("name");
                    if (name == null)
                        continue;
                    var type = e.Name.LocalName switch
                    {
                        "item" => (string)e.Attribute("type") ?? "item",
                        "string-array" or "integer-array" or "array" => "array",
                        var other => other,
                    };
                    values.TryAdd(Key(type, name), e);
                }
                // The framework's own colours (android.R.color), which no app file holds.
                foreach (var (name, argb) in new[] { ("transparent", "#00000000"), ("white", "#ffffffff"), ("black", "#ff000000") })
                    values.TryAdd(Key("color", name, true), new XElement("color", new XAttribute("name", name), argb));
                return _values = values;
            }
        }

        /// <summary>The raw text of a value resource (following @type/name references), or null.</summary>
        public static string Value(string type, string name)
        {
            // References are followed for at most ten hops; a longer or circular chain gives null.
            for (var i = 0; i < 10 && name != null; i++)
            {
                if (Element(type, name) is not XElement e)
                    return null;
                var text = e.Value.Trim();
                if (!text.StartsWith("@") || text.StartsWith("@null"))
                    return Unescape(text, type);
                (var t, name, _) = Parse(text);
                type = t ?? type;
            }
            return null;
        }

        public static string Value(int id)
        {
            var n = NameOf(id);
            return n == null ? null : Value(n.Value.Type, n.Value.Name);
        }

        /// <summary>An app value, else a framework one (NameOf gives framework names as Android.Resource spells them).</summary>
        public static XElement Element(string type, string name) =>
            Values().TryGetValue(Key(type, name), out var e) || Values().TryGetValue(Key(type, name, true), out e) ? e : null;

        static string Unescape(string text, string type)
        {
            if (type != "string")
                return text;
            if (text.Length > 1 && text[0] == '"' && text[^1] == '"')
                text = text.Substring(1, text.Length - 2);
            return text.Replace("\\'", "'").Replace("\\\"", "\"").Replace("\\n", "\n").Replace("\\t", "\t").Replace("\\@", "@").Replace("\\?", "?");
        }

        static string _manifestPackage;

        /// <summary>The package attribute of AndroidManifest.xml, if the manifest is found.</summary>
        public static string ManifestPackage
        {
            get
            {
                if (_manifestPackage != null)
                    return _manifestPackage;
                try
                {
                    foreach (var root in DiskRoots())
                    {
                        foreach (var path in new[] { System.IO.Path.Combine(root, "..", "AndroidManifest.xml"), System.IO.Path.Combine(root, "..", "Properties", "AndroidManifest.xml") })
                            if (System.IO.File.Exists(path))
                                return _manifestPackage = (string)XDocument.Load(path).Root?.Attribute("package");
                    }
                    foreach (var asm in Candidates())
                    {
                        var n = asm.GetManifestResourceNames().FirstOrDefault(r => r.EndsWith("AndroidManifest.xml", StringComparison.OrdinalIgnoreCase));
                        if (n != null)
                            using (var s = asm.GetManifestResourceStream(n))
                                return _manifestPackage = (string)XDocument.Load(s).Root?.Attribute("package");
                    }
                }
                catch (System.Xml.XmlException)
                {
                }
                return null;
            }
        }

        /// <summary>A dimension value ("16dp", "14sp", "2px", "1in") in pixels for the given metrics.</summary>
        public static float ToPixels(string value, Android.Util.DisplayMetrics metrics)
        {
            if (string.IsNullOrEmpty(value))
                return 0;
            var unit = new string(value.Reverse().TakeWhile(char.IsLetter).Reverse().ToArray());
            var number = float.Parse(value.Substring(0, value.Length - unit.Length), System.Globalization.CultureInfo.InvariantCulture);
            return unit switch
            {
                "dp" or "dip" => number * metrics.Density,
                "sp" => number * metrics.ScaledDensity,
                "pt" => number * metrics.Xdpi / 72f,
                "in" => number * metrics.Xdpi,
                "mm" => number * metrics.Xdpi / 25.4f,
                _ => number,
            };
        }
    }
}
