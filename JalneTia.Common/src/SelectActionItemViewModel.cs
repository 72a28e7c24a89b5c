
/*
 * Binds the generic item-selection view model to ActionItem, with or without a workspace.
 */
namespace JalneTia
{
    public class SelectActionItemViewModel : SelectItemViewModel<ActionItem>
    {
        public SelectActionItemViewModel(IWorkspace workspace) : base(workspace)
        {

        }

        public SelectActionItemViewModel() : base(null)
        {

        }
    }
}
