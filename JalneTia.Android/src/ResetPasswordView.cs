/*
 * Shows the password-reset form: a centered multi-line caption above an email field bound two-way
 * to the view model's EmailAddress. Cancel defers to the view model. Done clears the current focus
 * and awaits ResetPassword, then returns focus to the email field when the reset reports failure
 * so the address can be corrected. The email field also receives focus whenever the screen is
 * shown.
 */
using System;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class ResetPasswordView : ToolBarTableView<ResetPasswordViewModel>
    {
        private ListLabelledEditText _emailAddress;

        public ResetPasswordView(MainActivity mainActivity, ResetPasswordViewModel viewModel) : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.PasswordResetTitle;

            // Cancel
            ToolBarButton buttonCancel = new ToolBarButton(Context, SystemButtonType.Cancel, () =>
            {
                ViewModel.Cancel();
            });
            toolBar.LeftView = buttonCancel;

            // Ok
            ToolBarButton buttonOk = new ToolBarButton(Context, SystemButtonType.Done, async () =>
            {
                this.ClearCurrentFocus();
                bool isReset = await ViewModel.ResetPassword();
                // A false result sends focus back to the email field. On success focus stays
                // cleared.
                if (!isReset)
                    _emailAddress.RequestFocus();
            });
            toolBar.RightView = buttonOk;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            // First section
            TableViewSection sectionDetail = new TableViewSection(Context);
            tableView.Sections.Add(sectionDetail);

            ListTextView labelCaption = new ListTextView(Context, AppStrings.PasswordResetCaption);
            labelCaption.IsMultiline = true;
            labelCaption.Gravity = GravityFlags.Center;
            sectionDetail.Add(labelCaption);

            _emailAddress = new ListLabelledEditText(Context);
            _emailAddress.Hint = AppStrings.EmailAddress;
            // Combining the text class with the email-address variation asks Android for
            // email-style text input.
            _emailAddress.InputType = Android.Text.InputTypes.TextVariationEmailAddress | Android.Text.InputTypes.ClassText;
            _emailAddress.LegacyBindings.Add(nameof(ListLabelledEditText.Text), ViewModel, nameof(ResetPasswordViewModel.EmailAddress), LegacyBindingMode.TwoWay, null, null);
            sectionDetail.Add(_emailAddress);
        }

        protected override void OnShow()
        {
            // This uses the field created in InitializeTableView, so the table must be initialized
            // before the screen is shown.
            _emailAddress.RequestFocus();
        }
    }
}
