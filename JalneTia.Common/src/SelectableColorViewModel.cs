using System.Windows.Input;
using Microsoft.Maui.Controls;

namespace JalneTia
{
    /// <summary>
    /// Colour picker laid out as a grid of swatches; a tap selects that colour through the
    /// selectable list's single-select rules and reports it to the caller.
    /// </summary>
    public class SelectableColorViewModel : SelectableListViewModel
    {
        public SelectableColorViewModel(IWorkspace workspace) : base(workspace)
        {
            ColorSelectedCommand = new Command<SelectableItem>(item =>
            {
                if (item != null)
                    OnItemTapped(item);
            });
        }

        public int ColorsPerRow { get; set; } = 6;

        public double ColorSpacing { get; set; } = 10;

        public ICommand ColorSelectedCommand { get; }

        protected override SelectableItem ConvertToSelectableItem(Entity entity, bool isSelected)
        {
            return new SelectableColorItemViewModel(entity, isSelected);
        }
    }

    /// <summary>
    /// One swatch; the view binds its colour through Entity.Color.
    /// </summary>
    public class SelectableColorItemViewModel : SelectableItem
    {
        public SelectableColorItemViewModel(Entity entity, bool isSelected) : base(entity, isSelected, null)
        {
        }
    }
}
