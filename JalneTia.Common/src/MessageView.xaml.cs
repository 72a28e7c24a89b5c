/*
 * A frame that shows a validation message under its content. Setting ValidationText writes the
 * label text and shows ValidationStack only for a non-empty message. The constructor makes the
 * view its own BindingContext, so bindings in its XAML resolve against its own properties.
 */
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

namespace JalneTia;

public partial class MessageView : Frame, IValidateView
{
    public static BindableProperty ValidationTextProperty =
         BindableProperty.Create(nameof(ValidationText), typeof(string), typeof(MessageView), defaultValue: null, Microsoft.Maui.Controls.BindingMode.OneWay,
             propertyChanged: (bindable, oldVal, newVal) =>
             {
                 var control = (MessageView)bindable;
                 var message = (string)newVal;
                 control.ValidationStack.IsVisible = !string.IsNullOrEmpty(message);
                 control.ValidationLabel.Text = message;
             });

    public string ValidationText
    {
        get { return (string)this.GetValue(ValidationTextProperty); }
        set
        {
            this.SetValue(ValidationTextProperty, value);
        }
    }

    public MessageView()
    {
        InitializeComponent();
        BindingContext = this;
    }
}
