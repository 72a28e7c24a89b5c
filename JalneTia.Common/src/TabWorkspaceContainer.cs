using Mellatra.Core.Application.Navigation.Enumerations;
using Mellatra.Core.Application.Navigation.Interfaces;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class TabWorkspaceContainer : ObservableObject
    {
        private INavigationMenuItem _navigationMenuItem;
        public INavigationMenuItem NavigationMenuItem
        {
            get { return _navigationMenuItem; }
            // SetProperty raises a change notification only when the new value differs from the
            // stored one.
            set { SetProperty(ref _navigationMenuItem, value); }
        }

        /// <summary>
        /// Derived from the menu item rather than stored, so it is null while no menu item is set.
        /// </summary>
        public PageNavigationKey? NavigationKey
        {
            get => NavigationMenuItem?.NavigationKey;
        }

        /// <summary>
        /// Our workspace, this may be a page, but it can also be another type of workspace.
        /// </summary>
        private IWorkspace _workspace;
        public IWorkspace Workspace
        {
            get { return _workspace; }
            set { SetProperty(ref _workspace, value); }
        }

        /// <summary>
        /// The index of this workspace within the tab navigation history.
        /// </summary>
        private int _index = 0;
        /// <summary>
        /// Starts at 0 until the history sets it.
        /// </summary>
        public int Index
        {
            get { return _index; }
            set { SetProperty(ref _index, value); }
        }
    }
}
