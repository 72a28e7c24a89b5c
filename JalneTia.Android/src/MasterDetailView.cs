/*
 * Screen that hosts a master-detail workspace pair, inflated from a layout, and exposes its two
 * workspaces. Subclasses fill the workspaces in InitializeMasterDetailWorkspace, and when the
 * screen is shown, focus goes to the master's current view.
 */
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;

namespace JalneTia
{
	public class MasterDetailView<TViewModel>
        : MonoDroidView<TViewModel>
        , IMasterDetailWorkspaceContainer
		where TViewModel : ViewModel
	{
		protected MonoDroidMasterDetailWorkspace MasterDetailWorkspace { get; private set; }
		
		public IWorkspace MasterWorkspace => MasterDetailWorkspace.MasterWorkspace;

		public IWorkspace DetailWorkspace => MasterDetailWorkspace.DetailWorkspace;

		public MasterDetailView(MainActivity mainActivity, TViewModel viewModel)
            : base(mainActivity, viewModel)
		{
			SetContentView(Resource.Layout.MasterDetailView);

			MasterDetailWorkspace = FindViewById<MonoDroidMasterDetailWorkspace>(Resource.Id.MasterDetailWorkspace);
            // This hook is called from the constructor, so a subclass override runs before the
            // subclass constructor body.
            InitializeMasterDetailWorkspace(MasterDetailWorkspace);
        }

        protected virtual void InitializeMasterDetailWorkspace(MonoDroidMasterDetailWorkspace masterDetailWorkspace)
        {
        }
		
        protected override void OnShow()
        {
            // A group view takes focus with its descendants blocked and any other view simply
            // requests focus; when the master stack is empty nothing gets focus.
            if (MasterDetailWorkspace.MasterWorkspace.CurrentView is ViewGroup masterViewsViewGroup)
            {
                masterViewsViewGroup.RequestFocusBlockDescendants();
            }
            else
            {
                (MasterDetailWorkspace.MasterWorkspace.CurrentView as View)?.RequestFocus();
            }
        }

    }
}
