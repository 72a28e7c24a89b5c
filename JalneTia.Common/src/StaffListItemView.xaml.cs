/*
 * A list cell for a staff entry that copies its bindable properties onto named controls built by
 * InitializeComponent. Title, subtitle and description each set a label's text and hide that label
 * when the text is null or empty. Role, IsArchived and PartnerId all route into
 * ReloadRoleStatusBadge, which rebuilds the badge from the current values of all three, so the
 * order in which the bindings arrive does not change the final badge. AccessoryViewType shows a
 * forward image only for Disclosure, and EntityId just stores a value with no change callback.
 */
using CommunityToolkit.Maui.Markup;
using Microsoft.Maui.Controls.Shapes;
using static JalneTia.StyleHelper;

namespace JalneTia;

public partial class StaffListItemView : ViewCell {
    /// <summary>
    /// EntityId has no change callback, so setting it never touches the layout; it is only kept for
    /// whoever reads it back.
    /// </summary>
    public static readonly BindableProperty EntityIdProperty = BindableProperty.Create(nameof(EntityId), typeof(Guid), typeof(StaffListItemView), null, Microsoft.Maui.Controls.BindingMode.OneWay);
    /// <summary>
    /// Any change of PartnerId redraws the badge, because a partner id with a value replaces the
    /// bound role with the partner role.
    /// </summary>
    public static readonly BindableProperty PartnerIdProperty = BindableProperty.Create(nameof(PartnerId), typeof(Guid?), typeof(StaffListItemView), null, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: PartnerIdPropertyChanged);

    public new static readonly BindableProperty TitleTextProperty = BindableProperty.Create(nameof(TitleText), typeof(string), typeof(StaffListItemView), null, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: TitleTextPropertyChanged);
    public static readonly BindableProperty IsArchivedProperty = BindableProperty.Create(nameof(IsArchived), typeof(bool), typeof(StaffListItemView), null, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: IsArchivedPropertyChanged);
    public static readonly BindableProperty SubtitleTextProperty = BindableProperty.Create(nameof(SubtitleText), typeof(string), typeof(StaffListItemView), null, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: SubitleTextPropertyChanged);
    public static readonly BindableProperty DescriptionTextProperty = BindableProperty.Create(nameof(DescriptionText), typeof(string), typeof(StaffListItemView), null, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: DescriptionTextPropertyChanged);
    /// <summary>
    /// The role object supplies the badge's text, background colour and text colour in one value.
    /// </summary>
    public static readonly BindableProperty RoleProperty = BindableProperty.Create(nameof(Role), typeof(StatusBadgeProperties), typeof(StaffListItemView), null, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: RolePropertyChanged);
    public static readonly BindableProperty AccessoryViewProperty = BindableProperty.Create(nameof(AccessoryViewType), typeof(AccessoryViewType), typeof(ListTextViewCell), AccessoryViewType.None, Microsoft.Maui.Controls.BindingMode.OneWay, propertyChanged: AccessoryViewTypePropertyChanged);

    public Guid EntityId {
        get => (Guid)GetValue(EntityIdProperty);
        set => SetValue(EntityIdProperty, value);
    }
    
    public Guid? PartnerId {
        get => (Guid?)GetValue(PartnerIdProperty);
        set => SetValue(PartnerIdProperty, value);
    }
    
    public new string TitleText {
        get => (string)GetValue(TitleTextProperty);
        set => SetValue(TitleTextProperty, value);
    }
    
    public bool IsArchived {
        get => (bool)GetValue(IsArchivedProperty);
        set => SetValue(IsArchivedProperty, value);
    }

    public string SubtitleText {
        get => (string)GetValue(SubtitleTextProperty);
        set => SetValue(SubtitleTextProperty, value);
    }

    public string DescriptionText {
        get => (string)GetValue(DescriptionTextProperty);
        set => SetValue(DescriptionTextProperty, value);
    }

    public StatusBadgeProperties Role {
        get => (StatusBadgeProperties)GetValue(RoleProperty);
        set => SetValue(RoleProperty, value);
    }
    
    public AccessoryViewType AccessoryViewType {
        get => (AccessoryViewType)GetValue(AccessoryViewProperty);
        set => SetValue(AccessoryViewProperty, value);
    }

    /// <summary>
    /// InitializeComponent creates TitleLabel, RoleLabel, RoleLabelFrame, AccessoryView and the
    /// other named controls that every change callback below writes to.
    /// </summary>
    public StaffListItemView() {
        InitializeComponent();
    }
    
    /// <summary>
    /// An empty title collapses the label instead of leaving a blank line; for example, "" sets the
    /// text to "" and IsVisible to false.
    /// </summary>
    private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
        var staffListItemView = (StaffListItemView)bindable;
        var newTitle = (string)newValue;

        staffListItemView.TitleLabel.Text = newTitle;
        staffListItemView.TitleLabel.IsVisible = !string.IsNullOrEmpty(newTitle);
    }

    private static void SubitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
        var staffListItemView = (StaffListItemView)bindable;
        var newSubtitle = (string)newValue;

        staffListItemView.SubtitleLabel.Text = newSubtitle;
        staffListItemView.SubtitleLabel.IsVisible = !string.IsNullOrEmpty(newSubtitle);
    }

    private static void DescriptionTextPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
        var staffListItemView = (StaffListItemView)bindable;
        var newDescription = (string)newValue;

        staffListItemView.DescriptionLabel.Text = newDescription;
        staffListItemView.DescriptionLabel.IsVisible = !string.IsNullOrEmpty(newDescription);
    }
    
    /// <summary>
    /// Instead of drawing the archived badge directly, this redraws through ReloadRoleStatusBadge,
    /// so un-archiving restores the role or partner badge.
    /// </summary>
    private static void IsArchivedPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var staffListItemView = (StaffListItemView)bindable;
        staffListItemView.ReloadRoleStatusBadge();
    }

    private static void PartnerIdPropertyChanged(BindableObject bindable, object oldValue, object newValue) {
        var staffListItemView = (StaffListItemView)bindable;
        var newPartnerId = (Guid?)newValue;

        staffListItemView.ReloadRoleStatusBadge();
    }
    
    private static void RolePropertyChanged(BindableObject bindable, object oldValue, object newValue) {
        var staffListItemView = (StaffListItemView)bindable;
        // A null value, or one that is not a StatusBadgeProperties, returns early and leaves the
        // badge as it was.
        if (newValue is not StatusBadgeProperties) return;
        staffListItemView.ReloadRoleStatusBadge();
    }

    /// <summary>
    /// Priority is archived first, then partner, then the bound Role; the badge is recomputed from
    /// scratch on every call.
    /// </summary>
    private void ReloadRoleStatusBadge() {
        var role = Role;
        
        // An archived entry always shows the Inactive text on Zinc with Paper text, whatever the
        // role or partner id.
        if (IsArchived) 
        {
            RoleLabel.Text = AppStrings.Inactive;
            RoleLabelFrame.BackgroundColor = Zinc;
            RoleLabel.TextColor = Paper;
            RoleLabel.IsVisible = true;
            RoleLabelFrame.IsVisible = true;
        }
        else
        {
            // Any non-null partner id wins over the bound role. The lookup writes into the local
            // role copy through out, so the Role property itself is left unchanged.
            if (PartnerId.HasValue) {
                DefaultStaffMemberRoleIds.StaffMemberRole.TryGetValue(JalneTia.Role.Partner, out role);
            }
            RoleLabel.Text = role.Text;
            RoleLabelFrame.BackgroundColor = role.Color;
            RoleLabel.TextColor = role.TextColor;
            // The label and its frame hide together, so a role whose Text is empty shows no empty
            // coloured pill.
            RoleLabel.IsVisible = !string.IsNullOrEmpty(role.Text);
            RoleLabelFrame.IsVisible = !string.IsNullOrEmpty(role.Text);
        }
    }

    /// <summary>
    /// Only Disclosure produces an image; None or any other value leaves the source null, which
    /// hides the accessory.
    /// </summary>
    private static void AccessoryViewTypePropertyChanged(BindableObject bindable, object oldValue, object newValue) {
        var typeViewCell = (StaffListItemView)bindable;
        var newAccessoryViewType = (AccessoryViewType)newValue;

        ImageSource? accessoryViewImgSource = null;
        if (newAccessoryViewType == AccessoryViewType.Disclosure)
            accessoryViewImgSource = ImageSourceHelper.ForwardButton;
        
        typeViewCell.AccessoryView.IsVisible = accessoryViewImgSource != null;
        // When hidden, the previous Source is left in place, and the next Disclosure sets it
        // again.
        if (accessoryViewImgSource != null)
            typeViewCell.AccessoryView.Source = accessoryViewImgSource;
    }
}
