using JalneTia.Common.Forms;

namespace JalneTia
{
    /// <summary>
    /// Page listing the records of a repeated record list: tapping a record opens it, and Add opens
    /// a new one while the list is under its maximum. The list is read again on each appearance so
    /// records added or deleted on the record page show on return.
    /// </summary>
    public class FormRecordListView : MauiView<FormRecordListViewModel>, IFormDetailView<FormRecordListViewModel>
    {
        public FormRecordListView(FormRecordListViewModel viewModel) : base(viewModel)
        {
            var wrapper = FormBuilder.BuildFormRecordListView(this, ViewModel.RecordGroupElement?.RecordList, ViewModel.FormStateManager, ViewModel.SchemaVersion);
            wrapper.RenderContent();
            Content = wrapper;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            if (ViewModel.RecordGroupElement?.RecordList != null)
            {
                ViewModel.Load();
            }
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
        }

        public void ActionButtonPressed(object sender, EventArgs e)
        {
        }
    }
}
