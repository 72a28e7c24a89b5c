using Microsoft.Maui.Controls;

namespace JalneTia.Common.Views.Common.Controls.Modern;

/// <summary>
/// Button showing an icon (ImageSource) beside its caption; Label is the caption.
/// </summary>
public class CompoundButton : Button
{
    public static readonly BindableProperty LabelProperty = BindableProperty.Create(nameof(Label), typeof(string), typeof(CompoundButton), propertyChanged: (b, o, n) => ((CompoundButton)b).Text = (string)n);

    public CompoundButton()
    {
        ContentLayout = new ButtonContentLayout(ButtonContentLayout.ImagePosition.Left, 8);
    }

    public string Label
    {
        get => (string)GetValue(LabelProperty);
        set => SetValue(LabelProperty, value);
    }
}
