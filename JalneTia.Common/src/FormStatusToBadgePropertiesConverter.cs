/*
 * Maps a form status to the properties of a status badge: Draft and Approved get a colour and a
 * label, while null or any other value gets a default badge. Conversion back is not supported.
 */
namespace JalneTia;

public class FormStatusToBadgePropertiesConverter : ITypeConverter
{
    public object Convert(object value)
    {
        if (value is null)
        {
            return new StatusBadgeProperties();
        }

        switch (value)
        {
            case FormStatus.Draft:
                return new StatusBadgeProperties(StyleHelper.ScrewDriverLight, AppStrings.Draft);
            case FormStatus.Approved:
                return new StatusBadgeProperties(StyleHelper.Blue, AppStrings.Approved);
            default:
                return new StatusBadgeProperties();
        }
    }

    public object ConvertBack(object value)
    {
        throw new NotSupportedException();
    }
}
