/*
 * Lets the signed-in user change their password from a form holding the current, new and retyped
 * password. Setting NewPassword recomputes PasswordScore through the strength calculator, and each
 * score change also announces PasswordScoreColor. ChangeCurrentPasswordViewModelValidator, named
 * by the class's CustomValidator attribute, adds the check that both new entries match.
 * ChangePassword validates, then sends both passwords to the server while IsDisabled blocks
 * resubmission. A failure puts a message in ValidationErrors under "ServerMessage" and keeps the
 * page open. Success pops the page and reports true; GoBack pops it and reports false.
 */
using System;
using System.Collections.Generic;
using Microsoft.Maui.Graphics;

namespace JalneTia
{
    /// <summary>
    /// Changes the signed-in user's password after checking the current one on the server; the
    /// callback hears whether the change went through.
    /// </summary>
    [CustomValidator(typeof(ChangeCurrentPasswordViewModelValidator), "Validate")]
    public class ChangeCurrentPasswordViewModel : ViewModel
    {
        private readonly Action<bool> _callback;
        private readonly PasswordStrengthProgressCalculator _passwordStrengthCalculator = new PasswordStrengthProgressCalculator(8);
        private string _currentPassword;
        private string _newPassword;
        private string _retypeNewPassword;
        private float _passwordScore;
        private bool _isDisabled;

        public ChangeCurrentPasswordViewModel(IWorkspace workspace, Action<bool> callback) : base(workspace)
        {
            _callback = callback;
        }

        [ValueRequired]
        [Description(typeof(AppStrings), nameof(AppStrings.CurrentPassword))]
        public string CurrentPassword
        {
            get => _currentPassword;
            set => SetProperty(ref _currentPassword, value);
        }

        [ValueRequired]
        [Password]
        [Description(typeof(AppStrings), nameof(AppStrings.NewPassword))]
        public string NewPassword
        {
            get => _newPassword;
            set
            {
                // Only a real change recalculates the score, so setting the same text again raises
                // nothing.
                if (SetProperty(ref _newPassword, value))
                {
                    PasswordScore = _passwordStrengthCalculator.GetPasswordProgress(value);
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

        public float PasswordScore
        {
            get => _passwordScore;
            private set
            {
                if (SetProperty(ref _passwordScore, value))
                {
                    // PasswordScoreColor is computed from PasswordScore, so its change must be
                    // announced here or bound colours would stay stale.
                    RaisePropertyChanged(nameof(PasswordScoreColor));
                }
            }
        }

        /// <summary>
        /// Same bands as the change password screen: below 0.5 weak, up to 0.75 medium, above
        /// strong.
        /// </summary>
        public Color PasswordScoreColor => PasswordScore < 0.5f ? StyleHelper.Laser : PasswordScore <= 0.75f ? StyleHelper.Blueprint : StyleHelper.Lawn;

        /// <summary>
        /// True while the change is being sent, so the form cannot be submitted twice.
        /// </summary>
        public bool IsDisabled
        {
            get => _isDisabled;
            private set => SetProperty(ref _isDisabled, value);
        }

        public async void ChangePassword()
        {
            // The IsDisabled check drops a second call while the request is still awaited, since
            // this async void method returns to its caller at the await.
            if (IsDisabled || !Validator.Validate(this))
            {
                return;
            }

            IsDisabled = true;
            ShowBusyIndicator();
            var result = await SystemRequests.ChangeCurrentPassword(CurrentPassword, NewPassword);
            HideBusyIndicator();
            // Re-enabled before the result is examined, so a failed attempt can be submitted
            // again.
            IsDisabled = false;

            // A null result is treated as a network failure and gets the generic network message.
            if (result == null || !result.Success)
            {
                // The server's reason (e.g. a wrong current password) is shown on the form.
                ValidationErrors.Add(new ValidationResult(result?.ErrorMessage ?? AppStrings.NetworkErrorMessage, new[] { "ServerMessage" }));
                return;
            }

            // The page is popped before the callback runs, and the callback hears true only on
            // this path.
            PopViewFromWorkspace(TransitionAnimation.Slide);
            _callback?.Invoke(true);
        }

        public void GoBack()
        {
            // Leaving without saving reports false; a null callback is skipped.
            PopViewFromWorkspace(TransitionAnimation.Slide);
            _callback?.Invoke(false);
        }
    }

    public class ChangeCurrentPasswordViewModelValidator
    {
        public IEnumerable<ValidationResult> Validate(ChangeCurrentPasswordViewModel viewModel, ValidationContext validationContext)
        {
            var results = new List<ValidationResult>();

            // Plain string inequality, so a difference in letter case, or null against an empty
            // string, counts as a mismatch; the error is attached to the retype field.
            if (viewModel.NewPassword != viewModel.RetypeNewPassword)
                results.Add(new ValidationResult(AppStrings.NewPasswordMismatchMessage, new[] { nameof(viewModel.RetypeNewPassword) }));

            return results;
        }
    }
}
