/*
 * Updates a password field's strength indicator and clears its validation message on each text
 * change. The handler subscribed in OnAttachedTo queues its work through the threading service's
 * BeginInvokeOnMainThread. The strength value and the message reset are therefore written inside
 * that queued callback, not during the event call itself.
 */
using System;
using Microsoft.Maui.Controls;

namespace JalneTia;

public class PasswordWithIndicatorFieldBehaviour : Behavior<PasswordWithIndicatorField>
{
    #region Properties

    /// <summary>
    /// This is an expression-bodied property, so a new calculator is built with the argument 8 each
    /// time it is read.
    /// </summary>
    private PasswordStrengthProgressCalculator _passwordStrengthCalculator =>
        new PasswordStrengthProgressCalculator(8);

    #endregion Properties

    #region Behavior overrides

    protected override void OnAttachedTo(PasswordWithIndicatorField passwordField)
    {
        passwordField.EntryTextChanged += OnTextChanged;
        base.OnAttachedTo(passwordField);
    }

    protected override void OnDetachingFrom(PasswordWithIndicatorField passwordField)
    {
        passwordField.EntryTextChanged -= OnTextChanged;
        base.OnDetachingFrom(passwordField);
    }

    #endregion Behavior overrides

    #region Event handlers

    private void OnTextChanged(object sender, EventArgs args)
    {
        ServiceManager.Current.ThreadingService.BeginInvokeOnMainThread(() =>
        {
            var passwordEditor = (PasswordWithIndicatorField)sender;
            BindingContext = passwordEditor.BindingContext;
            // A null Text leaves PasswordStrength at its previous value, but the validation text
            // is still cleared.
            if (passwordEditor.Text != null)
            {
                passwordEditor.PasswordStrength =
                    _passwordStrengthCalculator.GetPasswordProgress(passwordEditor.Text);
            }

            ClearValidationText(passwordEditor);
        });
    }

    #endregion Event handlers

    #region Methods

    private void ClearValidationText(PasswordWithIndicatorField passwordWithIndicatorField)
    {
        passwordWithIndicatorField.ValidationText = string.Empty;
    }

    #endregion Methods
}
