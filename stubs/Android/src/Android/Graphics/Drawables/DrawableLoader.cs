// Stands in for Android's drawable inflation (Resources.getDrawable): drawable XML becomes the matching drawable (shape, selector, layer-list, color), an image file a BitmapDrawable; anything else a blank placeholder.
using System.Xml.Linq;
using Android.Content.Res;

namespace Android.Graphics.Drawables
{
    static class DrawableLoader
    {
        internal static Drawable Load(Resources res, int id)
        {
            var n = ResourceTable.NameOf(id) ?? throw new Resources.NotFoundException("Resource ID #0x" + id.ToString("x"));
            if (n.Type == "color")
                return new ColorDrawable(res.GetColor(id));
            if (n.Type == "mipmap" || n.Type == "drawable")
            {
                using var xml = ResourceTable.Open(n.Type, n.Name);
                if (xml != null)
                    return FromXml(res, XDocument.Load(xml).Root);
                using var image = ResourceTable.Open(n.Type, n.Name, ".png", ".jpg", ".webp", ".9.png");
                if (image != null && BitmapFactory.DecodeStream(image) is Bitmap bitmap)
                    return new BitmapDrawable(res, bitmap);
            }
            return new BitmapDrawable(res, Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888));
        }

        static string A(XElement e, string name) => e.Attributes().FirstOrDefault(a => a.Name.LocalName == name)?.Value;

        static Drawable Reference(Resources res, string value)
        {
            if (value == null)
                return null;
            if (value.StartsWith("#"))
                return new ColorDrawable(Resources.ParseColor(value));
            var (type, name, package) = ResourceTable.Parse(value);
            var id = ResourceTable.GetIdentifier(name, type ?? "drawable", package);
            return id == 0 ? null : Load(res, id);
        }

        static Color? ColorOf(string value) => value == null ? null
            : value.StartsWith("#") ? Resources.ParseColor(value)
            : ResourceTable.Value("color", ResourceTable.Parse(value).Name) is string v ? Resources.ParseColor(v) : null;

        static Drawable FromXml(Resources res, XElement root)
        {
            switch (root.Name.LocalName)
            {
                case "shape":
                    var g = new GradientDrawable();
                    g.SetShape(A(root, "shape") switch { "oval" => ShapeType.Oval, "line" => ShapeType.Line, "ring" => ShapeType.Ring, _ => ShapeType.Rectangle });
                    // Only solid, corners radius and stroke are read. Gradient, padding and size
                    // children are skipped, unlike Android's inflater.
                    if (root.Element("solid") is XElement solid && ColorOf(A(solid, "color")) is Color c)
                        g.SetColor(c.ToArgb());
                    if (root.Element("corners") is XElement corners && A(corners, "radius") is string r)
                        g.SetCornerRadius(ResourceTable.ToPixels(r.StartsWith("@") ? ResourceTable.Value("dimen", ResourceTable.Parse(r).Name) : r, res.DisplayMetrics));
                    if (root.Element("stroke") is XElement stroke && ColorOf(A(stroke, "color")) is Color sc)
                        g.SetStroke((int)ResourceTable.ToPixels(A(stroke, "width") ?? "1px", res.DisplayMetrics), sc.ToArgb());
                    return g;
                case "selector":
                    var list = new StateListDrawable();
                    foreach (var item in root.Elements("item"))
                    {
                        var states = item.Attributes().Where(a => a.Name.LocalName.StartsWith("state_")).Select(a =>
                        {
                            var sid = ResourceTable.GetIdentifier(Views.XmlAttributes.Camel(a.Name.LocalName), "attr", "android");
                            return a.Value == "true" ? sid : -sid;
                        }).ToArray();
                        list.AddState(states, Reference(res, A(item, "drawable")) ?? (item.Elements().FirstOrDefault() is XElement inner ? FromXml(res, inner) : new ColorDrawable(Color.Transparent)));
                    }
                    return list;
                case "layer-list":
                    return new LayerDrawable(root.Elements("item").Select(i => Reference(res, A(i, "drawable")) ?? (i.Elements().FirstOrDefault() is XElement inner ? FromXml(res, inner) : null)).Where(d => d != null).ToArray());
                case "color":
                    return new ColorDrawable(ColorOf(A(root, "color")) ?? Color.Transparent);
                case "inset":
                    // The inset attributes in the XML are not read, so the inset is always 0.
                    return new InsetDrawable(Reference(res, A(root, "drawable")), 0);
                case "ripple":
                    // Only the first item with a drawable reference becomes content. A mask item
                    // and inline item children are not used.
                    return new RippleDrawable(ColorStateList.ValueOf(ColorOf(A(root, "color")) ?? Color.Transparent), root.Elements("item").Select(i => Reference(res, A(i, "drawable"))).FirstOrDefault(d => d != null), null);
                default:
                    return new BitmapDrawable(res, Bitmap.CreateBitmap(1, 1, Bitmap.Config.Argb8888));
            }
        }
    }
}
