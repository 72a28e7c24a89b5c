/*
 * Builds its layout in code: a background image fills a grid, with a centred stack of avatar,
 * name, email and company drawn on top. Each bindable property pushes its new value straight into
 * its control through a property-changed callback. The controls are therefore updated only when a
 * property changes and are never read back.
 */
namespace JalneTia;

/// <summary>
/// The header of the settings list: the signed-in staff member's avatar, name and email and the
/// company name, over a background image.
/// </summary>
public class UserInfoView : ContentView
{
    /// <summary>
    /// Each callback casts the bindable to UserInfoView and sets the matching control, so a null
    /// value empties that image or label.
    /// </summary>
    public static readonly BindableProperty StaffMemberIconSourceProperty = BindableProperty.Create(nameof(StaffMemberIconSource), typeof(ImageSource), typeof(UserInfoView), propertyChanged: (b, o, n) => ((UserInfoView)b)._icon.Source = (ImageSource)n);
    public static readonly BindableProperty StaffMemberNameProperty = BindableProperty.Create(nameof(StaffMemberName), typeof(string), typeof(UserInfoView), propertyChanged: (b, o, n) => ((UserInfoView)b)._name.Text = (string)n);
    public static readonly BindableProperty StaffMemberEmailProperty = BindableProperty.Create(nameof(StaffMemberEmail), typeof(string), typeof(UserInfoView), propertyChanged: (b, o, n) => ((UserInfoView)b)._email.Text = (string)n);
    public static readonly BindableProperty CompanyNameProperty = BindableProperty.Create(nameof(CompanyName), typeof(string), typeof(UserInfoView), propertyChanged: (b, o, n) => ((UserInfoView)b)._company.Text = (string)n);
    public static readonly BindableProperty BackgroundImageProperty = BindableProperty.Create(nameof(BackgroundImage), typeof(ImageSource), typeof(UserInfoView), propertyChanged: (b, o, n) => ((UserInfoView)b)._background.Source = (ImageSource)n);

    /// <summary>
    /// AspectFill fills the whole header, cropping the image where its shape differs.
    /// </summary>
    private readonly Image _background = new() { Aspect = Aspect.AspectFill };
    /// <summary>
    /// The avatar is fixed at 64 by 64 and centred.
    /// </summary>
    private readonly Image _icon = new() { HeightRequest = 64, WidthRequest = 64, HorizontalOptions = LayoutOptions.Center };
    private readonly Label _name = new() { FontSize = 18, FontAttributes = FontAttributes.Bold, HorizontalTextAlignment = TextAlignment.Center, TextColor = StyleHelper.TextColor };
    private readonly Label _email = new() { FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = StyleHelper.DuctTape };
    private readonly Label _company = new() { FontSize = 14, HorizontalTextAlignment = TextAlignment.Center, TextColor = StyleHelper.DuctTape };

    public UserInfoView()
    {
        // The background goes into the grid first, so the stack in the same cell draws over it.
        Content = new Grid
        {
            Children =
            {
                _background,
                new VerticalStackLayout { Padding = 16, Spacing = 4, Children = { _icon, _name, _email, _company } }
            }
        };
    }

    /// <summary>
    /// Setting a property stores the value and fires its callback, which updates the control on
    /// screen.
    /// </summary>
    public ImageSource StaffMemberIconSource
    {
        get => (ImageSource)GetValue(StaffMemberIconSourceProperty);
        set => SetValue(StaffMemberIconSourceProperty, value);
    }

    public string StaffMemberName
    {
        get => (string)GetValue(StaffMemberNameProperty);
        set => SetValue(StaffMemberNameProperty, value);
    }

    public string StaffMemberEmail
    {
        get => (string)GetValue(StaffMemberEmailProperty);
        set => SetValue(StaffMemberEmailProperty, value);
    }

    public string CompanyName
    {
        get => (string)GetValue(CompanyNameProperty);
        set => SetValue(CompanyNameProperty, value);
    }

    public ImageSource BackgroundImage
    {
        get => (ImageSource)GetValue(BackgroundImageProperty);
        set => SetValue(BackgroundImageProperty, value);
    }
}
