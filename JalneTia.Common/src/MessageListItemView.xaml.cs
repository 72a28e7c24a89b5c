/*
 * A list-row control that copies its bindable title, subtitle, description, status and accessory
 * values onto named child elements from its XAML, and raises an event carrying its bound Item when
 * tapped. Each property-changed callback casts the bindable back to this view and sets the
 * matching element directly. An empty or null value hides the element rather than leaving blank
 * space. The status badge also sets the frame's background and the label's text color, and the
 * accessory type is mapped to an image.
 */
using System;

using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;

using Mellatra.Core.Models;

namespace JalneTia;

public partial class MessageListItemView
{
    /// <summary>
    /// Raised by OnTapped with this view as sender and the current Item as the argument.
    /// </summary>
    public event EventHandler<object> OnItemTapped;

    /// <summary>
    /// Has no change callback, so setting Item alters nothing on screen; it only matters when a tap
    /// is forwarded.
    /// </summary>
    public static readonly BindableProperty ItemProperty =
        BindableProperty.Create(nameof(Item), typeof(object), typeof(MessageListItemView));

    public object Item
    {
        get => GetValue(ItemProperty);
        set => SetValue(ItemProperty, value);
    }

    public static readonly BindableProperty TitleTextProperty =
       BindableProperty.Create(nameof(TitleText), typeof(string), typeof(MessageListItemView), propertyChanged: TitleTextPropertyChanged);

    public string TitleText
    {
        get => (string)GetValue(TitleTextProperty);
        set => SetValue(TitleTextProperty, value);
    }

    public static readonly BindableProperty SubtitleTextProperty =
       BindableProperty.Create(nameof(SubtitleText), typeof(string), typeof(MessageListItemView), propertyChanged: SubitleTextPropertyChanged);

    public string SubtitleText
    {
        get => (string)GetValue(SubtitleTextProperty);
        set => SetValue(SubtitleTextProperty, value);
    }
    public static readonly BindableProperty DescriptionTextProperty =
       BindableProperty.Create(nameof(DescriptionText), typeof(string), typeof(MessageListItemView), propertyChanged: DescriptionTextPropertyChanged);

    public string DescriptionText
    {
        get => (string)GetValue(DescriptionTextProperty);
        set => SetValue(DescriptionTextProperty, value);
    }

    /// <summary>
    /// One StatusBadgeProperties value carries the badge text, background color and text color
    /// together, so all three change at once.
    /// </summary>
    public static readonly BindableProperty StatusProperty =
        BindableProperty.Create(nameof(Status), typeof(StatusBadgeProperties), typeof(MessageListItemView), propertyChanged: StatusPropertyChanged);

    public StatusBadgeProperties Status
    {
        get => (StatusBadgeProperties)GetValue(StatusProperty);
        set => SetValue(StatusProperty, value);
    }

    /// <summary>
    /// The default is None, and property-changed callbacks do not fire for a default value, so the
    /// accessory element keeps its XAML visibility until another value is set.
    /// </summary>
    public static readonly BindableProperty AccessoryViewProperty =
        BindableProperty.Create(nameof(AccessoryViewType), typeof(AccessoryViewType), typeof(ListTextViewCell), AccessoryViewType.None, propertyChanged: AccessoryViewTypePropertyChanged);

    public AccessoryViewType AccessoryViewType
    {
        get => (AccessoryViewType)GetValue(AccessoryViewProperty);
        set => SetValue(AccessoryViewProperty, value);
    }

    public MessageListItemView()
    {
        InitializeComponent();
    }

    /// <summary>
    /// Text and visibility move together; for example "" or null hides TitleLabel, while "Inbox"
    /// shows it with that text.
    /// </summary>
    private static void TitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (MessageListItemView)bindable;

        var text = (string)newValue;
        control.TitleLabel.Text = text;
        control.TitleLabel.IsVisible = !string.IsNullOrEmpty(text);
    }

    private static void SubitleTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (MessageListItemView)bindable;

        var text = (string)newValue;
        control.SubtitleLabel.Text = text;
        control.SubtitleLabel.IsVisible = !string.IsNullOrEmpty(text);
    }

    private static void DescriptionTextPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (MessageListItemView)bindable;

        var text = (string)newValue;
        control.DescriptionLabel.Text = text;
        control.DescriptionLabel.IsVisible = !string.IsNullOrEmpty(text);
    }

    private static void StatusPropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (MessageListItemView)bindable;

        // A null or non-badge value clears the badge text and hides the label and its frame.
        if (newValue is not StatusBadgeProperties statusProperties)
        {
            control.StatusLabel.Text = null;
            control.StatusLabel.IsVisible = false;
            control.StatusLabelFrame.IsVisible = false;
            return;
        }

        // Colors are applied even when the badge ends up hidden, so a later value with text shows
        // the colors from that value, not stale ones.
        control.StatusLabel.Text = statusProperties.Text;
        control.StatusLabelFrame.BackgroundColor = statusProperties.Color;
        control.StatusLabel.TextColor = statusProperties.TextColor;
        // The label and its frame share one visibility rule: a badge whose Text is "" stays hidden
        // whatever its colors are.
        control.StatusLabel.IsVisible = !string.IsNullOrEmpty(statusProperties.Text);
        control.StatusLabelFrame.IsVisible = !string.IsNullOrEmpty(statusProperties.Text);
    }

    private static void AccessoryViewTypePropertyChanged(BindableObject bindable, object oldValue, object newValue)
    {
        var control = (MessageListItemView)bindable;

        // Any type other than Disclosure, including None, leaves the image null.
        var accessoryViewType = (AccessoryViewType)newValue;
        ImageSource accessoryViewImage = null;

        switch (accessoryViewType)
        {
            // For now, it's only used for disclosure view
            case AccessoryViewType.Disclosure:
                accessoryViewImage = ImageSourceHelper.ForwardButton;
                break;
        }

        // Hiding does not clear Source, so the old image stays assigned but is not shown.
        control.AccessoryView.IsVisible = accessoryViewImage != null;
        if (accessoryViewImage != null)
        {
            // The cast requires ForwardButton to be a FileImageSource; any other ImageSource
            // subclass would throw InvalidCastException here.
            control.AccessoryView.Source = (FileImageSource)accessoryViewImage;
        }
    }

    /// <summary>
    /// Forwards Item rather than the sender or event args; when no handler is attached, nothing is
    /// raised.
    /// </summary>
    public void OnTapped(object sender, EventArgs e)
    {
        OnItemTapped?.Invoke(this, Item);
    }
}
