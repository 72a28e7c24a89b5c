using JalneTia.Common.Views.Common.Controls.Material;

namespace JalneTia;

/// <summary>
/// A password field that always shows its strength bar; PasswordStrength holds the last strength
/// worked out for the typed password (0 to 1).
/// </summary>
public class PasswordWithIndicatorField : MaterialPasswordField
{
    public static readonly BindableProperty PasswordStrengthProperty = BindableProperty.Create(nameof(PasswordStrength), typeof(double), typeof(PasswordWithIndicatorField), 0d);

    public PasswordWithIndicatorField()
    {
        ShowStrengthBar = true;
    }

    public double PasswordStrength
    {
        get => (double)GetValue(PasswordStrengthProperty);
        set => SetValue(PasswordStrengthProperty, value);
    }
}
