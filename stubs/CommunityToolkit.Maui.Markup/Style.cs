// Stand-in for CommunityToolkit.Maui.Markup's Style<T> (a typed wrapper that builds a MAUI Style
// from property/value pairs) and its element extensions Style, BindingContext, Source, Content and
// Aspect.
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Markup
{
    public class Style<T> where T : BindableObject
    {
        public Style(params (BindableProperty Property, object Value)[] setters)
        {
            MauiStyle = new Style(typeof(T));
            foreach (var (property, value) in setters)
                MauiStyle.Setters.Add(new Setter { Property = property, Value = value });
        }

        public Style MauiStyle { get; }

        public static implicit operator Style(Style<T> style) => style?.MauiStyle;
    }

    public static class StyleExtensions
    {
        public static TElement Style<TElement>(this TElement element, Style<TElement> style) where TElement : VisualElement
        {
            element.Style = style.MauiStyle;
            return element;
        }

        public static TBindable BindingContext<TBindable>(this TBindable bindable, object bindingContext) where TBindable : BindableObject
        {
            bindable.BindingContext = bindingContext;
            return bindable;
        }

        public static TImage Source<TImage>(this TImage image, ImageSource source) where TImage : Image
        {
            image.Source = source;
            return image;
        }

        public static TBorder Content<TBorder>(this TBorder border, View content) where TBorder : Border
        {
            border.Content = content;
            return border;
        }

        public static TImage Aspect<TImage>(this TImage image, Aspect aspect) where TImage : Image
        {
            image.Aspect = aspect;
            return image;
        }
    }
}
