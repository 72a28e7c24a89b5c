namespace JalneTia;

/// <summary>
/// A "CIS" badge for a contact whose ShowCISBadge is true ("CIS DRC" when domestic reverse charge
/// is on too); otherwise an empty badge.
/// </summary>
public class CISContactToBadgePropertiesConverter : ITypeConverter
{
    private readonly Func<IContact> _contact;

    public CISContactToBadgePropertiesConverter(Func<IContact> contact)
    {
        _contact = contact;
    }

    public object Convert(object value)
    {
        if (value is not true)
        {
            return new StatusBadgeProperties();
        }

        return new StatusBadgeProperties(StyleHelper.Blue, _contact()?.DRCEnabled == true ? "CIS DRC" : "CIS");
    }

    public object ConvertBack(object value) => throw new NotSupportedException();
}
