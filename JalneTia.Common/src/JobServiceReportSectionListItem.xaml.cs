/*
 * A MAUI list row for a report section that shows a title, subtitle, detail and count, and offers
 * an edit mode. Bindable properties hold the displayed values, and two of them have change
 * callbacks that update named elements from the XAML. Changes to SectionVisible recolour the title
 * and count text, using normal colours when true and a disabled colour when false. Changes to
 * EditMode swap the right accessory for a switch and, on Android, a move icon.
 */
using Microsoft.Maui.Controls.Shapes;

namespace JalneTia;

public partial class JobServiceReportSectionListItem : ContentView
{
    public static readonly BindableProperty TitleProperty = BindableProperty.Create("Title", typeof(string), typeof(JobServiceReportSectionListItem), null, Microsoft.Maui.Controls.BindingMode.OneWay);

    public static readonly BindableProperty SubtitleProperty = BindableProperty.Create("Subtitle", typeof(string), typeof(JobServiceReportSectionListItem), null, Microsoft.Maui.Controls.BindingMode.OneWay);

    public static readonly BindableProperty DetailTextProperty = BindableProperty.Create("Detail", typeof(string), typeof(JobServiceReportSectionListItem), null, Microsoft.Maui.Controls.BindingMode.OneWay);

    public static readonly BindableProperty TitleVisibleProperty = BindableProperty.Create("TitleVisible", typeof(bool), typeof(JobServiceReportSectionListItem), false);

    /// <summary>
    /// Two-way, so changes made on the control can flow back to the bound source; its callback
    /// recolours the text on each change.
    /// </summary>
    public static readonly BindableProperty SectionVisibleProperty = BindableProperty.Create("SectionVisible", typeof(bool), typeof(JobServiceReportSectionListItem), null, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: OnToggledChanged);

    /// <summary>
    /// The callback runs only when the value changes, so while EditMode keeps its default of false
    /// the visibility set in the XAML stays in place.
    /// </summary>
    public static readonly BindableProperty EditModeProperty = BindableProperty.Create("EditMode", typeof(bool), typeof(JobServiceReportSectionListItem), false, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: OnEditModeChanged);

    public static readonly BindableProperty CountProperty = BindableProperty.Create("Count", typeof(string), typeof(JobServiceReportSectionListItem), null, Microsoft.Maui.Controls.BindingMode.OneWay);

    public string Title
    {
        get => (string)GetValue(TitleProperty);
        set => SetValue(TitleProperty, value);
    }

    public string Subtitle
    {
        get => (string)GetValue(SubtitleProperty);
        set => SetValue(SubtitleProperty, value);
    }

    /// <summary>
    /// Backed by DetailTextProperty, whose registered name is "Detail", so bindings and styles must
    /// use "Detail".
    /// </summary>
    public string Detail
    {
        get => (string)GetValue(DetailTextProperty);
        set => SetValue(DetailTextProperty, value);
    }

    public bool TitleVisible
    {
        get => (bool)GetValue(TitleVisibleProperty);
        set => SetValue(TitleVisibleProperty, value);
    }

    public bool SectionVisible
    {
        get => (bool)GetValue(SectionVisibleProperty);
        set => SetValue(SectionVisibleProperty, value);
    }

    public bool EditMode
    {
        get => (bool)GetValue(EditModeProperty);
        set => SetValue(EditModeProperty, value);
    }

    public string Count
    {
        get => (string)GetValue(CountProperty);
        set => SetValue(CountProperty, value);
    }


    public JobServiceReportSectionListItem()
    {
        InitializeComponent();
        // Must come after InitializeComponent, because TitleText and CountText are created there;
        // the row starts in the disabled colours.
        RefreshTextColor(false);
    }

    static void OnEditModeChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var item = (JobServiceReportSectionListItem)bindable;
        var status = (bool)newvalue;
        item.Switch.IsVisible = status;
        // The move icon shows only in edit mode on Android and stays hidden on other platforms.
        item.MoveIcon.IsVisible = Device.RuntimePlatform == Device.Android && status;
        // The switch and the right accessory are never visible together: EditMode true shows the
        // switch and hides the accessory.
        item.RightAccessory.IsVisible = !status;
    }

    public static void OnToggledChanged(BindableObject bindable, object oldvalue, object newvalue)
    {
        var item = (JobServiceReportSectionListItem)bindable;
        var isToggled = (bool)newvalue;
        item.RefreshTextColor(isToggled);
    }

    void RefreshTextColor(bool isToggled)
    {
        // When toggled, the title takes the normal text colour and the count takes the Blueprint
        // colour; otherwise both use DisabledTextColor.
        TitleText.TextColor = isToggled ? StyleHelper.TextColor : StyleHelper.DisabledTextColor;
        CountText.TextColor = isToggled ? StyleHelper.Blueprint : StyleHelper.DisabledTextColor;
    }
}
