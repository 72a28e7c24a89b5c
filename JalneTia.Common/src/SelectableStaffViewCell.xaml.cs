/*
 * Shows one staff member as a selectable row: setting StaffMember fills the name, shows the
 * company line only for connections and builds an avatar image, while IsSelected swaps the
 * checkbox image. Both bindable properties react through static change callbacks that cast the
 * bindable back to the cell and update named child views.
 */
using SkiaSharp;

namespace JalneTia;

public partial class SelectableStaffViewCell
{
    public static readonly BindableProperty StaffMemberProperty =
        BindableProperty.Create(
            nameof(StaffMember),
            typeof(StaffMemberEntity),
            typeof(SelectableStaffViewCell),
            null,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: OnTextPropertyChanged);

    public static readonly BindableProperty IsSelectedProperty =
        BindableProperty.Create(
            nameof(IsSelected),
            typeof(bool),
            typeof(SelectableStaffViewCell),
            null,
            Microsoft.Maui.Controls.BindingMode.OneWay,
            propertyChanged: OnIsSelectedPropertyChanged);

    public StaffMemberEntity StaffMember
    {
        get => (StaffMemberEntity)GetValue(StaffMemberProperty);
        set => SetValue(StaffMemberProperty, value);
    }

    public bool IsSelected
    {
        get => (bool)GetValue(IsSelectedProperty);
        set => SetValue(IsSelectedProperty, value);
    }

    public SelectableStaffViewCell()
    {
        InitializeComponent();
    }

    private static void OnTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var cell = (SelectableStaffViewCell)bindable;
        var staffMember = (StaffMemberEntity)newValue;
        // A null member returns early, so the previous name, detail text and avatar stay on
        // screen.
        if (staffMember == null)
            return;

        cell.ItemDisplayName.Text = staffMember.FullName;

        if (staffMember.Type == StaffMemberType.Connection)
        {
            // Non-connections never get this text set; they only have the label hidden below, so
            // older text can remain in it.
            cell.ItemDetailText.Text = staffMember.Company?.CompanyName;
        }
        
        cell.ItemDetailText.IsVisible = staffMember.Type == StaffMemberType.Connection;
        cell.CreateAvatar(staffMember);
    }

    private static void OnIsSelectedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var cell = (SelectableStaffViewCell)bindable;
        var isSelected = (bool)newValue;
        var imageSource = isSelected ? ImageSourceHelper.ActiveCheckbox : ImageSourceHelper.EmptyCheckbox;
        cell.ItemCheckBox.Source = (FileImageSource)imageSource;
    }

    private void CreateAvatar(StaffMemberEntity staffMember)
    {
        // This checks the property rather than the parameter. The parameter's Type and the
        // property's avatar text both feed the image.
        if (StaffMember == null)
            return;

        SKColor highlightColor;
        if (StaffMember.HighlightColourAsInt is int color)
        {
            // The bytes follow the machine's byte order. On little-endian, 0x11223344 gives
            // 44,33,22,11, so alpha is 0x44, red 0x33, green 0x22 and blue 0x11.
            var bytes = BitConverter.GetBytes(color);
            highlightColor = new SKColor(bytes[1], bytes[2], bytes[3], bytes[0]);
        }
        else
        {
            highlightColor = SKColors.Black;
        }

        var imageSource = new StreamImageSource
        {
            Stream = _ =>
            {
                // The avatar is drawn at 300 by 300 only when the image source asks for its
                // stream. It reads StaffMember at that moment.
                Stream stream = new MemoryStream(AvatarHelper.CreateAvatarForConnection(AvatarHelper.GetAvatarText(StaffMember), 300, 300, highlightColor, staffMember.Type));
                return Task.FromResult(stream);
            }
        };

        ItemImage.Source = imageSource;
    }
}
