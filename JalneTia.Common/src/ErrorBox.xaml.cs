/*
 * Shows an info hint in the Laser colours with the error icon, and its visibility follows
 * ValidationText, so binding a validation message shows or hides the box.
 */
namespace JalneTia;

public partial class ErrorBox : ListInfoHint, IValidateView
{

    public static BindableProperty ValidationTextProperty = BindableProperty.Create(nameof(ValidationText), typeof(string), typeof(ErrorBox), default(string), propertyChanged: OnValidationTextChanged);

    public string ValidationText
    {
        get => (string)GetValue(ValidationTextProperty);
        set => SetValue(ValidationTextProperty, value);
    }

    public ErrorBox()
	{
		InitializeComponent();

        ImageTint = StyleHelper.Laser;
        TextColor = StyleHelper.Laser;

        FrameBorderColor = StyleHelper.Laser;

        FrameBackgroundColor = StyleHelper.LaserTint;

        ImageSource = ImageSourceHelper.ErrorIcon;
    }

    /// <summary>
    /// Null or empty text hides the box; any other text makes it visible and becomes the displayed
    /// Text.
    /// </summary>
    static void OnValidationTextChanged(BindableObject bindable, object value, object newValue)
    {
        var control = (ErrorBox)bindable;
        var validationText = (string)newValue;

        control.IsVisible = !string.IsNullOrEmpty(validationText);
        control.Text = validationText;
    }

}
