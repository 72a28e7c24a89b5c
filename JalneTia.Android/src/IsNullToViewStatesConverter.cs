/*
 * One-way converter that hides a view for null: null gives Gone and anything else gives Visible.
 * IsInverted swaps the two cases. ConvertBack is not supported.
 */
using Android.Views;

namespace JalneTia;

public class IsNullToViewStatesConverter : ITypeConverter
{
    public bool IsInverted { get; private set; }

    public IsNullToViewStatesConverter(bool isInverted)
    {
        IsInverted = isInverted;
    }

    public IsNullToViewStatesConverter(): this(false)
    {
    }

    public object Convert(object value)
    {
        bool isNull = (value == null);

        // With IsInverted set, null gives Visible and a non-null value gives Gone.
        if (IsInverted)
            isNull = !isNull;

        return isNull ? ViewStates.Gone : ViewStates.Visible;
    }

    public object ConvertBack(object value)
    {
        throw new NotSupportedException();
    }
}
