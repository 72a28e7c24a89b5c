// Stands in for Android.Views.LayoutInflater (Mono.Android): inflates the head's layout XML (Resources/layout/<name>.xml, see ResourceTable) into real view objects, element names mapped to view classes and android:id to Resource.Id values.
using System.Reflection;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly string[] DefaultPrefixes = { "Android.Widget.", "Android.Views.", "Android.Webkit." };
        static Dictionary<string, Type> _typesByJavaName;

        public LayoutInflater(Context context) { Context = context; }
        protected LayoutInflater(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Context Context { get; }

        public static LayoutInflater From(Context context) => new LayoutInflater(context);

        public LayoutInflater CloneInContext(Context newContext) => new LayoutInflater(newContext);

        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            var name = ResourceTable.NameOf(resource)?.Name ?? throw new Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
            using var stream = ResourceTable.Open("layout", name) ?? throw new Resources.NotFoundException($"layout/{name}.xml (0x{resource:x}) not found");
            return Inflate(XDocument.Load(stream).Root, root, attachToRoot);
        }

        /// <summary>Inflates a layout given as XML (the root element of a layout file).</summary>
        public View Inflate(XElement element, ViewGroup root, bool attachToRoot)
        {
            if (element.Name.LocalName == "merge")
            {
                if (root == null || !attachToRoot)
                    throw new InflateException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
                InflateChildren(element, root);
                return root;
            }
            var view = CreateView(element, root);
            if (view is ViewGroup group)
                InflateChildren(element, group);
            view.FinishInflate();
            if (root != null && attachToRoot)
            {
                root.AddView(view);
                return root;
            }
            return view;
        }

        void InflateChildren(XElement element, ViewGroup parent)
        {
            foreach (var childElement in element.Elements())
            {
                switch (childElement.Name.LocalName)
                {
                    case "include":
                        var layout = (string)childElement.Attribute("layout");
                        // An included layout whose root is <merge> throws InflateException here,
                        // because it is inflated with attachToRoot false. Android instead adds the
                        // merge's children straight to the parent.
                        var included = Inflate(ResourceTable.GetIdentifier(ResourceTable.Parse(layout).Name, "layout"), parent, false);
                        var attrs = new XmlAttributes(childElement, Context);
                        if (attrs.Get("id") is string includeId)
                            included.Id = attrs.ResolveId(includeId);
                        if (attrs.Get("layout_width") != null)
                            included.LayoutParameters = parent.GenerateLayoutParams(attrs);
                        parent.AddView(included);
                        break;
                    case "requestFocus":
                        parent.RequestFocus();
                        break;
                    // A nested <merge> has its children added to the current parent here. Android
                    // throws InflateException, since <merge /> must be the root element.
                    case "merge":
                        InflateChildren(childElement, parent);
                        break;
                    default:
                        var child = CreateView(childElement, parent);
                        if (child is ViewGroup g)
                            InflateChildren(childElement, g);
                        child.FinishInflate();
                        parent.AddView(child, child.LayoutParameters);
                        break;
                }
            }
        }

        View CreateView(XElement element, ViewGroup parent)
        {
            var attrs = new XmlAttributes(element, Context);
            var name = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
            var type = FindViewType(name) ?? throw new InflateException($"Binary XML: Error inflating class {name}");
            var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
            View view;
            if (ctor != null)
                view = (View)ctor.Invoke(new object[] { Context, attrs });
            else if (type.GetConstructor(new[] { typeof(Context) }) is ConstructorInfo c1)
            {
                // A view type with only a (Context) constructor is still built here, and its
                // attributes are applied afterwards through ApplyAttributes. Android requires the
                // (Context, AttributeSet) constructor and throws InflateException without it.
                view = (View)c1.Invoke(new object[] { Context });
                view.ApplyAttributes(attrs);
            }
            else
                throw new InflateException($"Binary XML: Error inflating class {name}: no (Context, IAttributeSet) constructor");
            // A root element inflated with no parent gets MarginLayoutParams here when it has
            // layout_width. Android leaves such a view with no layout params.
            if (parent != null)
                view.LayoutParameters = parent.GenerateLayoutParams(attrs);
            else if (attrs.Get("layout_width") != null)
                view.LayoutParameters = new ViewGroup.MarginLayoutParams(Context, attrs);
            return view;
        }

        /// <summary>The view class of a layout element: short names are Android.Widget/.Views/.Webkit classes; dotted
        /// names are matched against loaded classes by full name without regard to case (androidx.cardview.widget.CardView
        /// is AndroidX.CardView.Widget.CardView) or by the Java name a [Register] attribute gives.</summary>
        public static Type FindViewType(string name)
        {
            var types = TypesByJavaName();
            if (!name.Contains('.'))
            {
                foreach (var prefix in DefaultPrefixes)
                    if (types.TryGetValue((prefix + name).ToLowerInvariant(), out var t))
                        return t;
                // A short name that matches none of the prefixed classes falls back to the first
                // loaded View subclass with that simple name. Android fails the inflation instead.
                return types.Values.FirstOrDefault(t => t.Name == name);
            }
            return types.TryGetValue(name.ToLowerInvariant(), out var type) ? type : null;
        }

        static Dictionary<string, Type> TypesByJavaName()
        {
            if (_typesByJavaName != null)
                return _typesByJavaName;
            var map = new Dictionary<string, Type>();
            foreach (var asm in AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic))
            {
                Type[] types;
                try { types = asm.GetTypes(); } catch (ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                foreach (var t in types.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && !t.IsGenericTypeDefinition))
                {
                    map.TryAdd(t.FullName.Replace('+', '.').ToLowerInvariant(), t);
                    if (t.GetCustomAttribute<RegisterAttribute>(false) is RegisterAttribute reg)
                        map.TryAdd(reg.Name.Replace('/', '.').Replace('$', '.').ToLowerInvariant(), t);
                }
            }
            return _typesByJavaName = map;
        }

        public class InflateException : Java.Lang.RuntimeException
        {
            public InflateException(string message) : base(message) { }
        }
    }

    public class InflateException : LayoutInflater.InflateException
    {
        public InflateException(string message) : base(message) { }
    }

    /// <summary>The attributes of one layout element, as the IAttributeSet a view's constructor receives.</summary>
    public class XmlAttributes : Java.Lang.Object, IAttributeSet
    {
        readonly XElement _element;
        readonly Context _context;

        public XmlAttributes(XElement element, Context context) { _element = element; _context = context; }

        public int AttributeCount => _element.Attributes().Count(a => !a.IsNamespaceDeclaration);
        public string GetAttributeName(int index) => _element.Attributes().Where(a => !a.IsNamespaceDeclaration).ElementAt(index).Name.LocalName;
        public string GetAttributeValue(int index) => _element.Attributes().Where(a => !a.IsNamespaceDeclaration).ElementAt(index).Value;
        /// <summary>
        /// An attribute missing from the given namespace falls back to one with that local name in
        /// any namespace. Android's AttributeSet returns null for it.
        /// </summary>
        public string GetAttributeValue(string namespaceUri, string name) => (namespaceUri == null ? _element.Attribute(name) : _element.Attribute(XName.Get(name, namespaceUri)))?.Value ?? Get(name);
        public int GetAttributeIntValue(string namespaceUri, string attribute, int defaultValue) => int.TryParse(GetAttributeValue(namespaceUri, attribute), out var v) ? v : defaultValue;
        public bool GetAttributeBooleanValue(string namespaceUri, string attribute, bool defaultValue) => bool.TryParse(GetAttributeValue(namespaceUri, attribute), out var v) ? v : defaultValue;
        public float GetAttributeFloatValue(string namespaceUri, string attribute, float defaultValue)
            => float.TryParse(GetAttributeValue(namespaceUri, attribute), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out var v) ? v : defaultValue;
        public int GetAttributeResourceValue(string namespaceUri, string attribute, int defaultValue)
            => GetAttributeValue(namespaceUri, attribute) is string s && s.StartsWith("@") ? ResolveId(s) : defaultValue;
        public string IdAttribute => Get("id");
        public string ClassAttribute => Get("class");
        public string PositionDescription => _element.Name.LocalName;

        /// <summary>The value of an attribute by local name, in any namespace (android:, app:, or none).</summary>
        public string Get(string localName) => _element.Attributes().FirstOrDefault(a => !a.IsNamespaceDeclaration && a.Name.LocalName == localName)?.Value;

        public int ResolveId(string reference) => ResourceTable.ResolveId(reference);

        public string ResolveString(string value)
        {
            if (value == null || !value.StartsWith("@"))
                return value?.Replace("\\n", "\n").Replace("\\'", "'");
            var (type, name, package) = ResourceTable.Parse(value);
            return ResourceTable.Value(type ?? "string", name) ?? value;
        }

        public int Dimension(string value)
        {
            if (value == null)
                return 0;
            if (value.StartsWith("@"))
                value = ResourceTable.Value("dimen", ResourceTable.Parse(value).Name) ?? "0";
            var metrics = _context?.Resources?.DisplayMetrics ?? new DisplayMetrics();
            return (int)System.Math.Round(ResourceTable.ToPixels(value, metrics));
        }

        public int Dim(string localName, int defaultValue) => Get(localName) is string s ? Dimension(s) : defaultValue;

        public float TextSize(string value)
        {
            if (value.StartsWith("@"))
                value = ResourceTable.Value("dimen", ResourceTable.Parse(value).Name) ?? "14sp";
            return ResourceTable.ToPixels(value, _context?.Resources?.DisplayMetrics ?? new DisplayMetrics());
        }

        public int LayoutSize(string localName) => Get(localName) switch
        {
            null => ViewGroup.LayoutParams.WrapContent,
            "match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
            "wrap_content" => ViewGroup.LayoutParams.WrapContent,
            var s => Dimension(s),
        };

        public Android.Graphics.Color? Color(string value)
        {
            if (value == null)
                return null;
            if (value.StartsWith("#"))
                return Resources.ParseColor(value);
            if (value.StartsWith("@"))
            {
                var (type, name, package) = ResourceTable.Parse(value);
                // References into the android package, such as @android:color/..., give null here,
                // whereas Android resolves the framework color.
                var v = package == "android" ? null : ResourceTable.Value("color", name);
                if (v != null)
                    return Resources.ParseColor(v);
                if (ResourceTable.GetIdentifier(name, "color", package) is int id && id != 0 && package != "android")
                    return new Android.Graphics.Color(_context.Resources.GetColorStateList(id).DefaultColor);
            }
            return null;
        }

        public Drawable Drawable(string value)
        {
            if (value == null || value == "@null")
                return null;
            if (Color(value) is Android.Graphics.Color c)
                return new ColorDrawable(c);
            var (type, name, package) = ResourceTable.Parse(value);
            var id = ResourceTable.GetIdentifier(name, type ?? "drawable", package);
            return id != 0 ? _context.Resources.GetDrawable(id) : null;
        }

        public GravityFlags Gravity(string value)
        {
            var g = GravityFlags.NoGravity;
            foreach (var part in (value ?? "").Split('|'))
            {
                g |= part.Trim() switch
                {
                    "center" => GravityFlags.Center,
                    "center_vertical" => GravityFlags.CenterVertical,
                    "center_horizontal" => GravityFlags.CenterHorizontal,
                    "left" => GravityFlags.Left,
                    "right" => GravityFlags.Right,
                    "top" => GravityFlags.Top,
                    "bottom" => GravityFlags.Bottom,
                    "start" => GravityFlags.Start,
                    "end" => GravityFlags.End,
                    "fill" => GravityFlags.Fill,
                    "fill_vertical" => GravityFlags.FillVertical,
                    "fill_horizontal" => GravityFlags.FillHorizontal,
                    _ => GravityFlags.NoGravity,
                };
            }
            return g;
        }

        /// <summary>state_checked -> StateChecked (the framework attribute field name).</summary>
        public static string Camel(string xmlName) => string.Concat(xmlName.Split('_').Select(p => p.Length == 0 ? p : char.ToUpperInvariant(p[0]) + p.Substring(1)));
    }
}
