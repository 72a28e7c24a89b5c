namespace JalneTia;

/// <summary>
/// XAML form of DateTimeToStringTypeConverter: the DateTimeFormat comes as converter parameter.
/// </summary>
public class DateTimeToStringConverter : DateTimeToStringTypeConverter, IMarkupExtension
{
    public object ProvideValue(IServiceProvider serviceProvider) => this;
}
