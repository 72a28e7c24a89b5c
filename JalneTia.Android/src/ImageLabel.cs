/*
 * A TextView that shows a caption with an optional bitmap as its left compound drawable, styled
 * black and centred. Every constructor runs Initialize for styling. Only the bitmap-and-caption
 * constructor then calls SetContent, so the other constructors leave the view empty.
 */
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia;

public class ImageLabel : TextView
{
    private readonly Bitmap _bitmap;
    private readonly string _caption;

    public ImageLabel(Android.Content.Context context) : base(context)
    {
        Initialize();
    }

    public ImageLabel(Android.Content.Context context, Bitmap bitmap, string caption) : base(context)
    {
        _bitmap = bitmap;
        _caption = caption;

        Initialize();
        SetContent(_bitmap, _caption);
    }

    public ImageLabel(Android.Content.Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Initialize();
    }

    public ImageLabel(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
        Initialize();
    }

    public ImageLabel(Android.Content.Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
        Initialize();
    }

    private void Initialize()
    {
        SetTextSize(ComplexUnitType.Px, 12f);
        SetTextAppearance(Resource.Style.TextAppearance_JalneTia_Body950SupSm);
        SetTextColor(Color.Black);

        var dimPadding = Resources.GetDimensionPixelSize(Resource.Dimension.sizing_2xs);
        var dimSpacing = Resources.GetDimensionPixelSize(Resource.Dimension.sizing_md);

        // Top padding uses the larger md spacing, side padding uses the 2xs size, and bottom
        // padding is zero.
        SetPadding(dimPadding, dimSpacing, dimPadding, 0);
        TextAlignment = global::Android.Views.TextAlignment.Center;
    }

    void SetContent(Bitmap bitmap, string caption)
    {
        // Bitmaps whose ByteCount exceeds 3 × 1024 × 1024 = 3,145,728 bytes are not attached, and
        // the caption shows alone. A null bitmap passes a null drawable, leaving the left slot
        // empty.
        if (bitmap == null || bitmap.ByteCount <= MegabytesToBytes(3))
        {
            SetCompoundDrawablesWithIntrinsicBounds(bitmap?.ToDrawable(), null, null, null);
        }

        SetText(caption, BufferType.Normal);
    }

    private int MegabytesToBytes(int bytes)
    {
        return bytes * 1024 * 1024;
    }
}
