using SizeF = System.Drawing.SizeF;
using CommunityToolkit.Maui.Markup;
using SkiaSharp;

namespace JalneTia.Common.Views.Common.Controls.Modern;

public class ResizableImageView : ContentView
{
  /// <summary>
  /// BindableProperty for the ScaleVertically property.
  /// </summary>
  public static readonly BindableProperty ScaleVerticallyProperty =
      BindableProperty.Create(nameof(ScaleVertically), typeof(bool),
      typeof(ResizableImageView), true, Microsoft.Maui.Controls.BindingMode.TwoWay);

  public static readonly BindableProperty SourceProperty = BindableProperty.Create(
    nameof(Source), typeof(ImageSource), typeof(ResizableImageView), null, Microsoft.Maui.Controls.BindingMode.TwoWay, propertyChanged: (bindable, _, _) =>
    {
      if (bindable is ResizableImageView resizableImageView)
      {
        resizableImageView.AdjustSize();
      }
    });

  public SizeF? ImageSize { get; private set; }

  public Image ImageView { get; private set; }

  private bool _awaitingLayout;

  /// <summary>
  /// Gets or sets a value indicating whether the image should be 
  /// vertically scaled.
  /// </summary>
  public bool ScaleVertically
  {
    get => (bool)GetValue(ScaleVerticallyProperty);
    set => SetValue(ScaleVerticallyProperty, value);
  }

  /// <summary>
  /// Gets or sets the source image of the image view.
  /// </summary>
  public ImageSource Source
  {
    get => GetValue(SourceProperty) as ImageSource;
    set => SetValue(SourceProperty, value);
  }

  /// <summary>
  /// Initializes a new instance of the ResizableImageView.
  /// </summary>
  public ResizableImageView()
  {
    Content = RenderImageView();
  }

  public Image RenderImageView(SizeF? imageSize = null)
  {
    Image image = new Image
    {
      BindingContext = this
    }.Center().Source(Source).Aspect(Aspect.AspectFit);

    if (imageSize != null)
    {
      image.Height(imageSize.Value.Height).Width(imageSize.Value.Width);
    }

    return image;
  }

  /// <summary>
  /// async void, so an exception thrown while measuring is not observed by any caller. Runs on
  /// every Source change.
  /// </summary>
  public async void AdjustSize()
  {
    ImageSize = await MeasureSizeAsync(Source);

    // Only stream sources that decode yield a size; otherwise the image is shown unsized.
    if (ImageSize == null)
    {
      Content = RenderImageView();
      return;
    }

    if (ScaleVertically ? Width <= 0 : Height <= 0)
    {
      _awaitingLayout = true;
      Content = RenderImageView();
      return;
    }

    double responsiveHeight;
    double responsiveWidth;

    // Before the first layout Width and Height are -1, so sizing waits for layout. Example:
    // Width 300, image 600x400 gives 300x200.
    if (ScaleVertically)
    {
      responsiveHeight = (Width * ImageSize.Value.Height) / ImageSize.Value.Width;
      responsiveWidth = Width;
    }
    else
    {
      responsiveHeight = Height;
      // A zero image height here would divide to infinity.
      responsiveWidth = (Height * ImageSize.Value.Width) / ImageSize.Value.Height;
    }

    // Rebuilds the whole Image rather than resizing it, and truncates both sides to whole pixels.
    Content = RenderImageView(new SizeF((int)responsiveWidth, (int)responsiveHeight));
  }

  protected override void OnSizeAllocated(double width, double height)
  {
    base.OnSizeAllocated(width, height);

    if (_awaitingLayout && (ScaleVertically ? width : height) > 0)
    {
      _awaitingLayout = false;
      AdjustSize();
    }
  }

  private async Task<SizeF?> MeasureSizeAsync(ImageSource imageSource)
  {
    if (imageSource is not StreamImageSource streamImageSource)
    {
      return null;
    }

    // Reads the stream once to measure it, while the new Image reads the source again to display
    // it.
    Stream imageStream = await streamImageSource.Stream(CancellationToken.None);

    if (imageStream == null)
    {
      return null;
    }

    using MemoryStream memoryStream = new MemoryStream();
    await imageStream.CopyToAsync(memoryStream);

    SKBitmap skBitmap = SKBitmap.Decode(memoryStream.ToArray());

    if (skBitmap == null)
    {
      return null;
    }

    return new SizeF(skBitmap.Width, skBitmap.Height);
  }
}
