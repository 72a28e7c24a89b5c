/*
 * Builds a password-change screen with a toolbar and a table section. The toolbar has Cancel and
 * Done actions that call the view model. The section holds an optional description, the
 * new-password field, a strength bar and a retype field. Both password fields are bound to view
 * model properties, and the view model's NewPasswordScore event sets the bar's fill and colour.
 * InitializeTableView must run before OnShow, because OnShow focuses the field that
 * InitializeTableView creates.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Text;
using Android.Views;
using Android.Widget;
using Android.Runtime;
using JalneTia;
using JalneTia.Framework.Controls;

namespace JalneTia
{
    public class ChangePasswordView : ToolBarTableView<ChangePasswordViewModel>
    {
        private ListLabelledEditText _newPassword;
        private HorizontalProgressBar _progressBar;

        public ChangePasswordView(MainActivity mainActivity, ChangePasswordViewModel viewModel)
            : base(mainActivity, viewModel)
        {
        }

        protected override void InitializeToolBar(ToolBar toolBar)
        {
            toolBar.Title = AppStrings.ChooseNewPassword;

            var cancelButton = new ToolBarButton(Context, SystemButtonType.Cancel, () => ViewModel.Cancel());
            toolBar.LeftView = cancelButton;

            var doneButton = new ToolBarButton(Context, SystemButtonType.Done, () => ViewModel.ChangePassword());
            toolBar.RightView = doneButton;
        }

        protected override void InitializeTableView(TableView tableView)
        {
            var settingsSection = new TableViewSection(Context);
            tableView.Sections.Add(settingsSection);
            
            if (!string.IsNullOrEmpty(ViewModel.TitleText))
            {
                var descriptionTextView = new ListTextView(Context, ViewModel.TitleText)
                {
                    IsMultiline = true, 
                    Gravity = GravityFlags.Center
                }; 
                settingsSection.Add(descriptionTextView);
            }
            
            // The bar must exist before it is added to the section below, where it sits between
            // the two password fields.
            CreateProgressBarControl();
            _newPassword = CreatePasswordControl(AppStrings.NewPassword, "Text", "NewPassword");
            settingsSection.Add(_newPassword);
            settingsSection.Add(_progressBar);
            settingsSection.Add(CreatePasswordControl(AppStrings.RetypeNewPassword, "Text", "RetypeNewPassword"));

            // This subscribes only after the bar has been built, so each score from the view model
            // has a bar to update.
            ViewModel.NewPasswordScore += HandleNewPasswordScore;
        }

        protected override void OnShow()
        {
            _newPassword.RequestFocus();
        }

        /// <summary>
        /// Each field masks its input as a password and binds its property named by bindingSource
        /// to the view model property named by bindingTarget.
        /// </summary>
        private ListLabelledEditText CreatePasswordControl(string hint, string bindingSource, string bindingTarget)
        {
            return new ListLabelledEditText(Context)
            {
                Hint = hint,
                InputType = InputTypes.ClassText | InputTypes.TextVariationPassword,
                LegacyBindings =
                {
                    { bindingSource, ViewModel, bindingTarget }
                }
            };
        }

        private void CreateProgressBarControl()
        {
            _progressBar = new HorizontalProgressBar(Context)
            {
                BackgroundColor = ColorHelper.Zinc,
                Height = 8
            };
        }

        private void HandleNewPasswordScore(object sender, float progress)
        {
            // Returns quietly if a score arrives before the bar has been created.
            if (_progressBar == null)
            {
                return;
            }

            _progressBar.ProgressBarColor = ChangeProgressBarColor(progress);
            _progressBar.Progress = progress;
        }

        /// <summary>
        /// Maps a score to a colour: below 0.5 gives Laser, 0.5 up to and including 0.75 gives
        /// Blueprint, and anything higher gives Lawn. For example, 0.75 gives Blueprint and 0.8
        /// gives Lawn.
        /// </summary>
        private Color ChangeProgressBarColor(float value)
        {
            if (value < 0.5)
            {
                return ColorHelper.Laser;
            }

            if (value <= 0.75)
            {
                return ColorHelper.Blueprint;
            }

            return ColorHelper.Lawn;
        }
    }
}
