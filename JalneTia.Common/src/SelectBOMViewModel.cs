/*
 * Lets the user pick a bill of materials by search or by browsing groups, then fetches the chosen
 * kit and hands its first attached BOM to the caller. BeginSelectBOM stores the callback, seeds
 * the list with the current selection and pushes the view. SearchForBOM and BrowseBOMs only change
 * SelectedBOM. Dismissing the view runs SelectBOMCompleted, which loads the kit, attaches it to
 * the default domain context and then invokes the callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
    public class SelectBOMViewModel : ViewModel
    {
        private Action<BOMEntity> _callback;
        private BOMEntity _selectedBOM;

        public BOMEntity SelectedBOM
        {
            get { return _selectedBOM; }
            set { SetProperty(ref _selectedBOM, value); }
        }

        public FastObservableCollection<BOMEntity> BOMs => _boms;

        private FastObservableCollection<BOMEntity> _boms = new FastObservableCollection<BOMEntity>();

        public SelectBOMViewModel(IWorkspace workspace) : base(workspace)
        {
        }

        public void BeginSelectBOM(BOMEntity selectedBOM, bool animate, Action<BOMEntity> callback)
        {
            SelectedBOM = selectedBOM;

            if (selectedBOM != null)
            {
                // Seeds the list with just the current BOM so it appears selected before any
                // search runs.
                BOMs.Fill(new[] {selectedBOM});
            }

            _callback = callback;

            var transition = animate ? TransitionAnimation.Slide : TransitionAnimation.None;
            PushViewOnToWorkspace(transition);
        }

        public async void SelectBOMCompleted()
        {
            ShowBusyIndicator();

            var data = await SetSelectedBom();
            HideBusyIndicator();
            // The callback gets null when nothing was selected, when the request returned null, or
            // when the kit has no attached BOMs; otherwise it gets the first attached BOM, not
            // SelectedBOM itself.
            _callback?.Invoke(data?.AttachedBOMs?.FirstOrDefault());
        }

        private async Task<BOMData> SetSelectedBom()
        {
            if (SelectedBOM == null)
            {
                return null;
            }
            
            var data = await ProductRequests.GetSelectedKit(SelectedBOM);
            // Attached before returning, so the caller's callback receives data already attached
            // to the default context.
            data?.AttachToDomainContext(MellatraDomainContext.Default);
            return data;
        }

        public async Task SearchForBOM(string searchText)
        {
            //Clear existing search result if SearchText is empty;
            if (string.IsNullOrEmpty(searchText))
            {
                BOMs.Clear();
                SelectedBOM = null;
            }
            else
            {
                List<BOMEntity>? boms = await SearchRequests.SearchForBOM(searchText);
                
                // A null result leaves the previous results in the list, though the selection is
                // still cleared below.
                if (boms != null)
                {
                    BOMs.Fill(boms);
                }

                SelectedBOM = null;
            }
        }

        public void BrowseBOMs()
        {
            var performerGroupBrowserViewModel = new BOMGroupBrowserViewModel(Workspace);
            performerGroupBrowserViewModel.BeginSelectBOM(bom =>
            {
                // The browsed BOM only becomes the selection; completion still waits for this view
                // to be dismissed.
                this.SelectedBOM = bom;
                PopViewFromWorkspace();
            });
        }

        public async void AddNewBOM()
        {
            await SettingsHelper.AddNewKit(Workspace);
        }

        protected override bool OnDismissViewRequested(object requestor)
        {
            // Returns true without waiting: SelectBOMCompleted is async void, so the kit request
            // and the callback finish after this method has returned.
            SelectBOMCompleted();
            return true;
        }
    }
}
