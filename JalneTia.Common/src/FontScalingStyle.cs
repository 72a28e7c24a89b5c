/*
 * Turns off font auto-scaling for a fixed list of control types by adding one implicit style per
 * type to the application resources. Reflection checks each type for IFontElement and for a
 * FontAutoScalingEnabledProperty field. A type lacking either is skipped. Each remaining type gets
 * a style whose only setter sets that property to false.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using Microsoft.Maui.Controls.Xaml;
using ResourceDictionary = Microsoft.Maui.Controls.ResourceDictionary;

namespace JalneTia;

public static class FontScalingStyle
{
    public static void DisableFontScalingGlobally(this Application application)
    {
        try
        {
            var types = new List<Type>
            {
                // Non-Third Party
                typeof(BorderlessDatePicker),
                typeof(BorderlessEntry),
                typeof(BorderlessNumericEntry),
                typeof(BorderlessPicker),
                typeof(BorderlessPlacesEntry),
                typeof(BorderlessTimePicker),
                typeof(Button),
                typeof(CompactButton),
                typeof(DatePicker),
                typeof(Editor),
                typeof(EditorEx),
                typeof(Entry),
                typeof(Label),
                typeof(RadioButton),
                typeof(Picker),
                typeof(Span),
                typeof(ToolbarButton),
                typeof(TimePicker),
            };
            
            foreach (var type in types)
            {
                // A null result means the type was skipped. An exception here or in Add ends the
                // loop and is ignored, so later types get no style.
                var style = SetupFontStyle(application, type);
                if (style != null)
                    application.Resources.Add(style);
            }
        }
        catch (System.Exception)
        {
        }
    }

    private static Style SetupFontStyle(Element element,
        Type elementType)
    {
        if (!elementType.GetInterfaces().Contains(typeof(IFontElement))) return null;

        var style = new Style(elementType);
        // The field is static, so GetValue does not use the element passed to it. FlattenHierarchy
        // lets a public or protected field on a base class be found.
        var fontProperty = GetFieldInfo(elementType, "FontAutoScalingEnabledProperty")?.GetValue(element) as BindableProperty;
        if (fontProperty == null) return null;
        
        style.Setters.Add(new Setter { Property = fontProperty, Value = false });
        return style;
    }

    private static FieldInfo GetFieldInfo(
       Type fromType,
       string propertyName)
    {
      return fromType.GetField(propertyName, BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.FlattenHierarchy);
    }
}
