/*
 * A Frame that shows a status badge, taking its label text, text colour and background colour from
 * a single bindable StatusBadgeProperties value each time that value changes.
 */
using System.CodeDom.Compiler;

using Microsoft.Maui.Controls.Xaml;

namespace JalneTia;

public partial class StatusBadge : Microsoft.Maui.Controls.Frame
{
    public StatusBadgeProperties BadgeProperties
    {
        get { return (StatusBadgeProperties)GetValue(BadgePropertiesProperty); }
        set { SetValue(BadgePropertiesProperty, value); }
    }

    static void BadgePropertiesPropertyChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var control = (StatusBadge)bindable;
        var properties = (StatusBadgeProperties)newvalue;
        // When the property is set to null the method returns early, so the label and background
        // keep the values applied last.
        if (properties == null) return;

        control.BadgeLabel.Text = properties.Text;
        control.BadgeLabel.TextColor = properties.TextColor;
        control.BackgroundColor = properties.Color;
    }

    public static BindableProperty BadgePropertiesProperty =
    BindableProperty.Create("BadgeProperties", typeof(StatusBadgeProperties), typeof(StatusBadge), propertyChanged: BadgePropertiesPropertyChanged);

    public StatusBadge()
    {
        InitializeComponent();
    }
}
