using JalneTia.Common.Forms;

namespace JalneTia
{
    /// <summary>
    /// Page for one record of a repeated record list: Done keeps the changes, Cancel or back
    /// discards them, and the options offer Delete when the record can be deleted.
    /// </summary>
    public class FormRecordDetailView : MauiView<FormRecordDetailViewModel>, IFormDetailView<FormRecordDetailViewModel>
    {
        public FormRecordDetailView(FormRecordDetailViewModel viewModel) : base(viewModel)
        {
            var wrapper = FormBuilder.BuildFormRecordDetailView(this, ViewModel.Record, ViewModel.FormStateManager, ViewModel.SchemaVersion);
            wrapper.RenderContent();
            Content = wrapper;
        }

        protected override bool OnBackButtonPressed()
        {
            ViewModel.Cancel();
            return true;
        }

        public void NavigationBackButtonPressed(object sender, EventArgs e)
        {
            ViewModel.Cancel();
        }

        public void OptionButtonPressed(object sender, EventArgs e)
        {
            var actions = new ActionSheetItems(ViewModel.Workspace);
            if (ViewModel.CanDelete)
            {
                actions.AddDelete(ViewModel.Delete);
            }

            actions.PresentActionSheet();
        }

        public void ActionButtonPressed(object sender, EventArgs e)
        {
            ViewModel.Done();
        }
    }
}
