// Stand-in for CommunityToolkit.Maui.Markup's layout, size, text and grid extensions: each sets
// the named MAUI property on the element and returns it for chaining.
using Microsoft.Maui;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace CommunityToolkit.Maui.Markup
{
    public static class ViewExtensions
    {
        public static TView Start<TView>(this TView view) where TView : View { view.HorizontalOptions = LayoutOptions.Start; return view; }
        public static TView CenterHorizontal<TView>(this TView view) where TView : View { view.HorizontalOptions = LayoutOptions.Center; return view; }
        public static TView End<TView>(this TView view) where TView : View { view.HorizontalOptions = LayoutOptions.End; return view; }
        public static TView FillHorizontal<TView>(this TView view) where TView : View { view.HorizontalOptions = LayoutOptions.Fill; return view; }
        public static TView Top<TView>(this TView view) where TView : View { view.VerticalOptions = LayoutOptions.Start; return view; }
        public static TView CenterVertical<TView>(this TView view) where TView : View { view.VerticalOptions = LayoutOptions.Center; return view; }
        public static TView Bottom<TView>(this TView view) where TView : View { view.VerticalOptions = LayoutOptions.End; return view; }
        public static TView FillVertical<TView>(this TView view) where TView : View { view.VerticalOptions = LayoutOptions.Fill; return view; }
        public static TView Center<TView>(this TView view) where TView : View => view.CenterHorizontal().CenterVertical();
        public static TView Fill<TView>(this TView view) where TView : View => view.FillHorizontal().FillVertical();

        public static TView Margin<TView>(this TView view, Thickness margin) where TView : View { view.Margin = margin; return view; }
        public static TView Margin<TView>(this TView view, double horizontal, double vertical) where TView : View => view.Margin(new Thickness(horizontal, vertical));
        public static TView Margins<TView>(this TView view, double left = 0, double top = 0, double right = 0, double bottom = 0) where TView : View => view.Margin(new Thickness(left, top, right, bottom));
    }

    public static class VisualElementExtensions
    {
        public static TElement Height<TElement>(this TElement element, double request) where TElement : VisualElement { element.HeightRequest = request; return element; }
        public static TElement Width<TElement>(this TElement element, double request) where TElement : VisualElement { element.WidthRequest = request; return element; }
        public static TElement MinHeight<TElement>(this TElement element, double request) where TElement : VisualElement { element.MinimumHeightRequest = request; return element; }
        public static TElement MinWidth<TElement>(this TElement element, double request) where TElement : VisualElement { element.MinimumWidthRequest = request; return element; }
        public static TElement Size<TElement>(this TElement element, double width, double height) where TElement : VisualElement => element.Width(width).Height(height);
        public static TElement Size<TElement>(this TElement element, double sizeRequest) where TElement : VisualElement => element.Size(sizeRequest, sizeRequest);
        public static TElement BackgroundColor<TElement>(this TElement element, Color color) where TElement : VisualElement { element.BackgroundColor = color; return element; }
        public static TElement IsEnabled<TElement>(this TElement element, bool isEnabled) where TElement : VisualElement { element.IsEnabled = isEnabled; return element; }
    }

    public static class ElementExtensions
    {
        public static TElement Padding<TElement>(this TElement element, Thickness padding) where TElement : BindableObject
        {
            element.SetValue(PaddingElementProperty(element), padding);
            return element;
        }

        public static TElement Padding<TElement>(this TElement element, double horizontalSize, double verticalSize) where TElement : BindableObject
            => element.Padding(new Thickness(horizontalSize, verticalSize));

        public static TElement Paddings<TElement>(this TElement element, double left = 0, double top = 0, double right = 0, double bottom = 0) where TElement : BindableObject
            => element.Padding(new Thickness(left, top, right, bottom));

        public static TFontElement FontSize<TFontElement>(this TFontElement fontElement, double size) where TFontElement : BindableObject
        {
            fontElement.SetValue(FontElementProperty(fontElement, "FontSize"), size);
            return fontElement;
        }

        public static TFontElement Bold<TFontElement>(this TFontElement fontElement) where TFontElement : BindableObject
        {
            fontElement.SetValue(FontElementProperty(fontElement, "FontAttributes"), FontAttributes.Bold);
            return fontElement;
        }

        public static TFontElement Italic<TFontElement>(this TFontElement fontElement) where TFontElement : BindableObject
        {
            fontElement.SetValue(FontElementProperty(fontElement, "FontAttributes"), FontAttributes.Italic);
            return fontElement;
        }

        public static TFontElement Font<TFontElement>(this TFontElement fontElement, string family = null, double? size = null, bool? bold = null, bool? italic = null) where TFontElement : BindableObject
        {
            if (family is not null)
                fontElement.SetValue(FontElementProperty(fontElement, "FontFamily"), family);
            if (size.HasValue)
                fontElement.FontSize(size.Value);
            if (bold.HasValue || italic.HasValue)
            {
                var attributes = (bold == true ? FontAttributes.Bold : FontAttributes.None) | (italic == true ? FontAttributes.Italic : FontAttributes.None);
                fontElement.SetValue(FontElementProperty(fontElement, "FontAttributes"), attributes);
            }
            return fontElement;
        }

        public static TElement AutomationId<TElement>(this TElement element, string id) where TElement : Element
        {
            element.AutomationId = id;
            return element;
        }

        // Controls register their own padding and font properties (Layout.PaddingProperty,
        // Label.FontSizeProperty, ...), looked up here by the field name MAUI gives them.
        static BindableProperty PaddingElementProperty(BindableObject element) => FontElementProperty(element, "Padding");

        /// <summary>
        /// Searches the element's type and then each base type for a public static field named
        /// after name plus "Property"; if none is found, the call throws ArgumentException at run
        /// time. The toolkit's Padding and font methods instead require IPaddingElement or
        /// IFontElement, so an unsuitable element is rejected at compile time there.
        /// </summary>
        static BindableProperty FontElementProperty(BindableObject element, string name)
        {
            for (var type = element.GetType(); type is not null; type = type.BaseType)
            {
                var field = type.GetField(name + "Property", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy);
                if (field?.GetValue(null) is BindableProperty property)
                    return property;
            }
            throw new ArgumentException($"{element.GetType().FullName} has no {name} property");
        }
    }

    public static class TextExtensions
    {
        public static TTextStyle TextColor<TTextStyle>(this TTextStyle textStyle, Color textColor) where TTextStyle : BindableObject
        {
            textStyle.SetValue(TextProperty(textStyle, "TextColor"), textColor);
            return textStyle;
        }

        public static TBindable Text<TBindable>(this TBindable bindable, string text) where TBindable : BindableObject
        {
            bindable.SetValue(TextProperty(bindable, "Text"), text);
            return bindable;
        }

        public static TBindable Text<TBindable>(this TBindable bindable, string text, Color textColor) where TBindable : BindableObject
            => bindable.Text(text).TextColor(textColor);

        public static TLabel FormattedText<TLabel>(this TLabel label, params Span[] spans) where TLabel : Label
        {
            var formatted = new FormattedString();
            foreach (var span in spans)
                formatted.Spans.Add(span);
            label.FormattedText = formatted;
            return label;
        }

        /// <summary>
        /// The lookup happens at run time, so TextColor on an element without TextColorProperty
        /// throws ArgumentException here; the toolkit requires ITextStyle and so rejects such calls
        /// at compile time.
        /// </summary>
        static BindableProperty TextProperty(BindableObject element, string name)
        {
            var field = element.GetType().GetField(name + "Property", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy);
            return field?.GetValue(null) as BindableProperty ?? throw new ArgumentException($"{element.GetType().FullName} has no {name} property");
        }
    }

    public static class TextAlignmentExtensions
    {
        public static TTextAlignment TextStart<TTextAlignment>(this TTextAlignment element) where TTextAlignment : BindableObject
            => element.Horizontal(TextAlignment.Start);
        public static TTextAlignment TextCenterHorizontal<TTextAlignment>(this TTextAlignment element) where TTextAlignment : BindableObject
            => element.Horizontal(TextAlignment.Center);
        public static TTextAlignment TextEnd<TTextAlignment>(this TTextAlignment element) where TTextAlignment : BindableObject
            => element.Horizontal(TextAlignment.End);
        public static TTextAlignment TextTop<TTextAlignment>(this TTextAlignment element) where TTextAlignment : BindableObject
            => element.Vertical(TextAlignment.Start);
        public static TTextAlignment TextCenterVertical<TTextAlignment>(this TTextAlignment element) where TTextAlignment : BindableObject
            => element.Vertical(TextAlignment.Center);
        public static TTextAlignment TextBottom<TTextAlignment>(this TTextAlignment element) where TTextAlignment : BindableObject
            => element.Vertical(TextAlignment.End);
        public static TTextAlignment TextCenter<TTextAlignment>(this TTextAlignment element) where TTextAlignment : BindableObject
            => element.TextCenterHorizontal().TextCenterVertical();

        static TTextAlignment Horizontal<TTextAlignment>(this TTextAlignment element, TextAlignment alignment) where TTextAlignment : BindableObject
        {
            element.SetValue(Property(element, "HorizontalTextAlignment"), alignment);
            return element;
        }

        static TTextAlignment Vertical<TTextAlignment>(this TTextAlignment element, TextAlignment alignment) where TTextAlignment : BindableObject
        {
            element.SetValue(Property(element, "VerticalTextAlignment"), alignment);
            return element;
        }

        /// <summary>
        /// An element without the alignment property throws ArgumentException here at run time; the
        /// toolkit requires ITextAlignment and so rejects such calls at compile time.
        /// </summary>
        static BindableProperty Property(BindableObject element, string name)
        {
            var field = element.GetType().GetField(name + "Property", System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.FlattenHierarchy);
            return field?.GetValue(null) as BindableProperty ?? throw new ArgumentException($"{element.GetType().FullName} has no {name} property");
        }
    }
}
