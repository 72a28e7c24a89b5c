using System.Globalization;

namespace JalneTia;

/// <summary>
/// Turns a staff member into the round avatar with their initials on their highlight colour,
/// as the staff list cells draw it. A null staff member gives no image.
/// </summary>
public class StaffMemberIconConverter : Microsoft.Maui.Controls.IValueConverter, Microsoft.Maui.Controls.Xaml.IMarkupExtension
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is not StaffMemberEntity staffMember)
            return null;

        // No stored colour gives a black avatar.
        var background = staffMember.HighlightColourAsInt.HasValue ? StyleHelper.FromColorAsIntToSKColor(staffMember.HighlightColourAsInt) : SKColors.Black;

        var text = AvatarHelper.GetAvatarText(staffMember);
        return new StreamImageSource
        {
            Stream = _ => Task.FromResult<Stream>(new MemoryStream(AvatarHelper.CreateAvatar(text, 300, 300, background)))
        };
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
