using Microsoft.Maui.Graphics;

namespace JalneTia;

/// <summary>
/// Image button of the navigation bars. ImageSource is the picture (shown through the MAUI
/// ImageButton's Source) and OnClicked is raised on a tap. With ImageSize set, the picture is
/// drawn at that size inside the button, placed to the left, centre or right by Alignment.
/// </summary>
public class ImageButton : Microsoft.Maui.Controls.ImageButton
{
    public event EventHandler OnClicked;

    public static readonly BindableProperty ImageSourceProperty = BindableProperty.Create(nameof(ImageSource), typeof(ImageSource), typeof(ImageButton), propertyChanged: (b, o, n) => ((ImageButton)b).Source = (ImageSource)n);
    public static readonly BindableProperty ImageSizeProperty = BindableProperty.Create(nameof(ImageSize), typeof(double), typeof(ImageButton), 0d, propertyChanged: (b, o, n) => ((ImageButton)b).UpdateImagePadding());
    public static readonly BindableProperty AlignmentProperty = BindableProperty.Create(nameof(Alignment), typeof(HorizontalAlignment), typeof(ImageButton), HorizontalAlignment.Center, propertyChanged: (b, o, n) => ((ImageButton)b).UpdateImagePadding());

    public ImageButton()
    {
        BackgroundColor = Colors.Transparent;
        Clicked += (s, e) => OnClicked?.Invoke(this, e);
    }

    public ImageSource ImageSource
    {
        get => (ImageSource)GetValue(ImageSourceProperty);
        set => SetValue(ImageSourceProperty, value);
    }

    public double ImageSize
    {
        get => (double)GetValue(ImageSizeProperty);
        set => SetValue(ImageSizeProperty, value);
    }

    public HorizontalAlignment Alignment
    {
        get => (HorizontalAlignment)GetValue(AlignmentProperty);
        set => SetValue(AlignmentProperty, value);
    }

    protected override void OnSizeAllocated(double width, double height)
    {
        base.OnSizeAllocated(width, height);
        UpdateImagePadding();
    }

    private void UpdateImagePadding()
    {
        if (ImageSize <= 0 || Width <= 0 || Height <= 0)
            return;

        var vertical = Math.Max(0, (Height - ImageSize) / 2);
        var spare = Math.Max(0, Width - ImageSize);
        var left = Alignment switch
        {
            HorizontalAlignment.Left => 0,
            HorizontalAlignment.Right => spare,
            _ => spare / 2
        };
        Padding = new Thickness(left, vertical, spare - left, vertical);
    }
}
