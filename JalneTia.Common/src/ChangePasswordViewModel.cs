/*
 * Drives a modal change-password dialog and checks its two password fields before sending the
 * change. BeginChangePassword sets the title, clears both fields, stores the callback and presents
 * the modal; ChangePassword or Cancel then dismisses it and hands off to Save. Save runs the
 * server request only on the confirm path, and it calls the stored callback on both paths. Each
 * NewPassword change raises NewPasswordScore with a progress value. The companion validator, named
 * by the class attribute, adds a mismatch error against RetypeNewPassword when the two entries
 * differ.
 */
using System;
using System.Collections.Generic;
using Mellatra.Core.Application.CommonPasswords.Interfaces;

namespace JalneTia
{
    [CustomValidator(typeof(ChangePasswordViewModelValidator), "Validate")]
    public class ChangePasswordViewModel : ViewModel
    {
        /// <summary>
        /// Set by BeginChangePassword and called by Save on every exit path, whether the user
        /// cancelled, the request failed or the request succeeded.
        /// </summary>
        private System.Action _callback;
        private string _titleText;
        private string _newPassword;
        private string _retypeNewPassword;

        public System.EventHandler<float> NewPasswordScore;

        /// <summary>
        /// Expression-bodied, so each read builds a new calculator with the argument 8; no
        /// calculator state is kept between keystrokes.
        /// </summary>
        private PasswordStrengthProgressCalculator _passwordStrengthCalculator =>
            new PasswordStrengthProgressCalculator(8);

        public string TitleText
        {
            get => _titleText;
            private set => SetProperty(ref _titleText, value);
        }

        [ValueRequired]
        [Password]
        [Description(typeof(AppStrings), nameof(AppStrings.NewPassword))]
        public string NewPassword
        {
            get => _newPassword;
            set
            {
                // The score is raised only when SetProperty reports a change, so setting the same
                // text again fires no NewPasswordScore event.
                if (SetProperty(ref _newPassword, value))
                {
                    NewPasswordScore?.Invoke(this, _passwordStrengthCalculator.GetPasswordProgress(value));
                }
            }
        }

        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.RetypeNewPassword))]
        public string RetypeNewPassword
        {
            get => _retypeNewPassword;
            set => SetProperty(ref _retypeNewPassword, value);
        }

        public ChangePasswordViewModel()
        {
        }

        public void BeginChangePassword(string titleText, Action callback)
        {
            TitleText = titleText;
            // Clearing the fields through the properties, not the fields, also raises a fresh
            // NewPasswordScore for the empty entry.
            NewPassword = null;
            RetypeNewPassword = null;
            _callback = callback;
            PresentModalView(TransitionAnimation.Slide);
        }

        public void ChangePassword()
        {
            // On a validation failure the modal stays open so the user can correct the fields.
            if (!Validator.Validate(this))
                return;

            DismissModalView(TransitionAnimation.Slide);
            Save(true, _newPassword);
        }

        public void Cancel()
        {
            DismissModalView(TransitionAnimation.Slide);
            Save(false, null);
        }

        private async void Save(bool changePasswordResult, string newPassword)
        {
            if (!changePasswordResult)
            {
                _callback();
                return;
            }

            ServiceManager.Current.UserInterfaceService.ShowBusyIndicator();

            // The busy indicator is hidden and the callback runs whatever the result; only a
            // successful request clears the session's ChangePassword flag.
            if (await SystemRequests.ChangePassword(newPassword))
            {
                AppContext.Current.SessionInfo.ChangePassword = false;
            }

            ServiceManager.Current.UserInterfaceService.HideBusyIndicator();
            _callback();
        }
    }

    public class ChangePasswordViewModelValidator
    {
        private readonly ICommonPasswordsService _commonPasswordsService = AppContext.GetService<ICommonPasswordsService>();

        public IEnumerable<ValidationResult> Validate(
            ChangePasswordViewModel viewModel, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            // A non-empty result is enough to block ChangePassword; the mismatch message is
            // attached to the retype field.
            if (!viewModel.NewPassword.Equals(viewModel.RetypeNewPassword))
                results.Add(new ValidationResult(AppStrings.NewPasswordMismatchMessage,
                    new[] {nameof(viewModel.RetypeNewPassword)}));

            return results;
        }
    }
}
