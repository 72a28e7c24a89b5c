// Stand-in for CommunityToolkit.Maui.Converters' ByteArrayToImageSourceConverter and
// ItemTappedEventArgsConverter.
using System.Globalization;
using Microsoft.Maui.Controls;

namespace CommunityToolkit.Maui.Converters
{
    public class ByteArrayToImageSourceConverter : IValueConverter
    {
        /// <summary>
        /// Any value other than byte[] gives null here. The Toolkit throws ArgumentException for
        /// such values, except null.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => value is byte[] bytes ? ImageSource.FromStream(() => new MemoryStream(bytes)) : null;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not StreamImageSource streamImageSource)
                return null;
            using var stream = streamImageSource.Stream(CancellationToken.None).GetAwaiter().GetResult();
            using var memoryStream = new MemoryStream();
            stream.CopyTo(memoryStream);
            return memoryStream.ToArray();
        }
    }

    /// <summary>Hands the tapped item, not the event arguments, to the command.</summary>
    public class ItemTappedEventArgsConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
            => (value as ItemTappedEventArgs)?.Item;

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
            => throw new NotSupportedException();
    }
}
