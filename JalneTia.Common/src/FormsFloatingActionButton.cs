/*
 * Floating action button that grows in when its parent page appears and shrinks out when it
 * disappears. Setting ParentPage moves the Appearing and Disappearing handlers from the old page
 * to the new one. Both animations come from ComposeAnimation. On each frame it scales the size,
 * corner radius, margin, icon size and shadow by the current size against the full size of 56.
 */
using System;
using System.Windows.Input;

namespace JalneTia;

public partial class FormsFloatingActionButton : ContentView
{
    /// <summary>
    /// Animation length and frame interval, both in milliseconds, as passed to Commit.
    /// </summary>
    private const int AnimationSpeed = 300;
    private const int AnimationRate = 16;
    /// <summary>
    /// Full diameter; the margin keeps the shrinking button centred inside this box.
    /// </summary>
    private const int Size = 56;
    private const int ImageSize = 14;

    public static readonly BindableProperty ParentPageProperty =
        BindableProperty.Create(nameof(ParentPage), typeof(Page), typeof(FormsFloatingActionButton), null,
            propertyChanged: OnParentPageChanged);

    public static readonly BindableProperty CommandProperty = 
        BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(FormsFloatingActionButton));

    public Page ParentPage
    {
        get { return (Page)GetValue(ParentPageProperty); }
        set {SetValue(ParentPageProperty, value);}
    }
    
    public ICommand Command
    {
        get { return (ICommand)GetValue(CommandProperty); }
        set { SetValue(CommandProperty, value); }
    }

    public FormsFloatingActionButton()
    {
        InitializeComponent();        
    }

    private static void OnParentPageChanged(BindableObject bindable, object oldValue, object newValue)
    {
        if (bindable is not FormsFloatingActionButton floatingActionButton)
            return;

        if (oldValue is Page oldPage)
            floatingActionButton.DetachParentPageEvents(oldPage);

        if (newValue is Page newPage)
            floatingActionButton.AttachParentPageEvents(newPage);
    }

    private void AttachParentPageEvents(Page page)
    {
        page.Appearing += PageOnAppearing;
        page.Disappearing += PageOnDisappearing;
    }

    private void DetachParentPageEvents(Page page)
    {
        page.Appearing -= PageOnAppearing;
        page.Disappearing -= PageOnDisappearing;
    }

    private void PageOnAppearing(object sender, EventArgs e)
    {
        AnimateShowButton();
    }

    private void PageOnDisappearing(object sender, EventArgs e)
    {
        AnimateHideButton();
    }

    void AnimateShowButton()
    {
        ComposeAnimation(0, Size).Commit(this, "ShowButtonAnimation", AnimationRate, AnimationSpeed);
    }

    void AnimateHideButton()
    {
        // Hides the shadow at once; later frames replace it with one scaled to the shrinking size.
        Button.Shadow = new Shadow
        {
            Brush = Brush.Transparent,
            Opacity = 0
        };

        ComposeAnimation(Size, 0).Commit(this, "HideButtonAnimation", AnimationRate, AnimationSpeed);
    }

    Animation ComposeAnimation(int startingSize, int endingSize)
    {
        // At currentSize 28 the ratio is 0.5, so the shadow offset is 3, radius 3 and opacity
        // 0.15, the icon 7, the corner radius 14 and the margin 14.
        return new Animation(currentSize =>
        {
            var offsetY = 6f * Convert.ToSingle(currentSize / Size);
            var radius = 6f * Convert.ToSingle(currentSize / Size);
            var opacity = 0.3f * Convert.ToSingle(currentSize / Size);

            // Only font icons are resized; other image sources keep their size.
            var fntImgSource = InnerButton.ImageSource as FontSource;
            
            if (fntImgSource != null)
            {
                fntImgSource.Size = currentSize / Size * ImageSize;
            }

            // A radius of half the size keeps the button circular at every frame.
            InnerButton.CornerRadius = Convert.ToInt32(currentSize / 2.0);
            InnerButton.Margin = new Thickness((Size - currentSize) / 2.0);
            Button.HeightRequest = InnerButton.HeightRequest = currentSize;
            Button.WidthRequest = InnerButton.WidthRequest = currentSize;
            Button.Shadow = new Shadow
            {
                Brush = Brush.Black,
                Offset = new Point(0.0, offsetY),
                Radius = radius,
                Opacity = opacity
            };
        }, startingSize, endingSize, Easing.Linear, null);
    }
}
