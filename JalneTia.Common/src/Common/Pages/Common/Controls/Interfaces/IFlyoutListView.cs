namespace JalneTia.Common.Pages.Common.Controls.Interfaces;

/// <summary>
/// The func is stored, so the workspace is obtained when it is invoked, not when it is assigned.
/// </summary>
public interface IFlyoutListView
{
	/// <summary>
	/// Gets or sets the method for getting detail workspace.
	/// </summary>
	Func<IWorkspace> GetDetailWorkspaceFunc { get; set; }
}
