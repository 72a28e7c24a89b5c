/*
 * A view model with no state of its own; MapViewModel presents it as a popover.
 */
namespace JalneTia
{
    public class MapLegendViewModel : ViewModel
    {
        public MapLegendViewModel()
        {
        }
    }
}
