/*
 * Two-way object conversion: Convert goes one way, ConvertBack reverses it.
 */
namespace JalneTia
{
    public interface ITypeConverter
    {
        object Convert(object value);
        object ConvertBack(object value);
    }
}
