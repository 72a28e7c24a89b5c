using System;
using System.Collections;

namespace JalneTia;

public class MapSearchViewModel : SearchableSelectItemViewModel<object>
{
	#region constructors

	public MapSearchViewModel(IWorkspace workspace = null)
		: base(workspace)
	{
		// The search is always shown as a modal, with or without a workspace.
		PresentationStyle = ViewPresentationStyle.Modal;
	}

	public void BeginSelectItem(Action<string, Action<IEnumerable>> searchCallback, Action<object> callback)
	{
		// The description comes from AppStrings.SearchMapDescription, and the second argument
		// passed on is null.
		BeginSelectItem(AppStrings.SearchMapDescription, null, searchCallback, callback);
	}

	#endregion
}
