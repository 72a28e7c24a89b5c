using System;
using System.Collections;

namespace JalneTia;

public class MapSearchViewModel : SearchableSelectItemViewModel<object>
{
	#region constructors

	public MapSearchViewModel(IWorkspace workspace = null)
		: base(workspace)
	{
		// When there is a workspace, the search uses modal navigation; without one, it is a plain
		// modal.
		PresentationStyle = workspace != null ? ViewPresentationStyle.Modal : ViewPresentationStyle.Modal;
	}

	public void BeginSelectItem(Action<string, Action<IEnumerable>> searchCallback, Action<object> callback)
	{
		// The description comes from AppStrings.SearchMapDescription, and the second argument
		// passed on is null.
		BeginSelectItem(AppStrings.SearchMapDescription, null, searchCallback, callback);
	}

	#endregion
}
