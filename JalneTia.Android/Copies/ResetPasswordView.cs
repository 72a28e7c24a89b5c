/*
 * A password-reset screen: an explanatory caption and one email field bound to the view model's
 * EmailAddress. Done asks the view model to reset the password and cancel goes through the view
 * model's Cancel. The email field gets focus when the screen is shown, and gets it back after a
 * reset that fails.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;
using JalneTia.Framework.Controls;

namespace JalneTia
{
	public class ResetPasswordView : ToolBarTableView<ResetPasswordViewModel>
	{
        private ListLabelledEditText _emailAddress;

		public ResetPasswordView (MainActivity mainActivity, ResetPasswordViewModel viewModel) : base (mainActivity, viewModel)
		{

		}

        protected override void InitializeToolBar (ToolBar toolBar)
        {
            toolBar.Title = AppStrings.PasswordResetTitle;

            ToolBarButton cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, delegate
            {
                ViewModel.Cancel();
            });
            toolBar.LeftView = cancelButton;

            // Focus is cleared before the await; once ResetPassword completes, a false result puts
            // focus back on the email field so the address can be corrected.
            ToolBarButton doneButton = new ToolBarButton(Context, SystemButtonType.Done, async delegate
            {
                this.ClearCurrentFocus();
                var succeeded = await ViewModel.ResetPassword();

                if (!succeeded)
                    _emailAddress.RequestFocus();
            });
            toolBar.RightView = doneButton;
        }

        protected override void InitializeTableView (Android.Views.TableView tableView)
        {
            var section = new TableViewSection(this.Context);
            tableView.Sections.Add(section);

            var info = new ListTextView(Context, AppStrings.PasswordResetCaption);
            info.IsMultiline = true;
            info.Gravity = GravityFlags.Center;
            section.Add(info);

            _emailAddress = new ListLabelledEditText(this.Context);
            _emailAddress.Hint = AppStrings.EmailAddress;
            // The email-address input type makes Android offer its keyboard layout for addresses.
            _emailAddress.InputType = Android.Text.InputTypes.ClassText | Android.Text.InputTypes.TextVariationEmailAddress;
            _emailAddress.Bindings.Add("Text", this.ViewModel, "EmailAddress");
            section.Add(_emailAddress);
        }

        protected override void OnShow ()
        {
            // Screen data is sent first, then focus moves to the email field.
            ViewModel.SendScreenData();

            _emailAddress.RequestFocus();
        }
	}
}
