/*
 * Turns a SelectableItem into an image source for binding: selected items show their image data
 * passed through AvatarHelper.CreateSelection, and the others through AvatarHelper.CreateBorder
 * with the argument 4.
 */
namespace JalneTia;

using System;
using System.Globalization;
using System.IO;
using Microsoft.Maui.Controls.Xaml;
using Microsoft.Maui.Controls;

public class ByteToSelectedImageSourceConverter : IValueConverter, IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        ImageSource img = null;
        // Any value that is not a SelectableItem yields null. Each stream factory builds a new
        // MemoryStream whenever the image is loaded.
        if (value is SelectableItem item)
            img = item.IsSelected ? ImageSource.FromStream(() => new MemoryStream(AvatarHelper.CreateSelection(item.DisplayImageData))) :
                ImageSource.FromStream(() => new MemoryStream(AvatarHelper.CreateBorder(item.DisplayImageData, 4)));
        return img;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        return value;
    }
    public object ProvideValue(IServiceProvider serviceProvider)
    {
        return this;
    }
}
