/*
 * A radio button drawn as a tab, with an optional image above its text, tinted one color when
 * unchecked and another when checked, and text colored to match. Initialize only stores the
 * default tints and sets text size, background and centering. Setting Image, TintColor or
 * CheckedTintColor rebuilds the drawables and color lists from the current fields.
 */
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Widget;
using Java.Lang;

namespace JalneTia;

public class TabBarButton : RadioButton
{
    private Android.Graphics.Drawables.Drawable _image;
    private Color _tintColor;
    private Color _checkedTintColor;

    public TabBarButton(Context context) : base(context)
    {
        Initialize();
    }

    public TabBarButton(Context context, IAttributeSet attrs) : base(context, attrs)
    {
        Initialize();
    }

    protected TabBarButton(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
    {
        Initialize();
    }

    public TabBarButton(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
    {
        Initialize();
    }

    public object Value { get; set; }

    /// <summary>
    /// Hides the base Image member; any assignment, null included, rebuilds the state-list
    /// drawable.
    /// </summary>
    public new Android.Graphics.Drawables.Drawable Image
    {
        get => _image;
        set
        {
            _image = value;
            UpdateImage();
        }
    }

    public Color TintColor
    {
        get => _tintColor;
        set
        {
            _tintColor = value;
            UpdateImage();
            UpdateTextColors();
        }
    }

    public Color CheckedTintColor
    {
        get => _checkedTintColor;
        set
        {
            _checkedTintColor = value;
            UpdateImage();
            UpdateTextColors();
        }
    }

    /// <summary>
    /// Assigns the fields directly rather than through the properties, so no drawable or text color
    /// list is created here.
    /// </summary>
    private void Initialize()
    {
        _tintColor = ColorHelper.DuctTape;
        _checkedTintColor = ColorHelper.Blueprint;

        SetTextSize(ComplexUnitType.Px, Resources.GetDimensionPixelSize(Resource.Dimension.abc_text_size_small_material));
        SetBackgroundColor(Color.Transparent);
        Gravity = GravityFlags.Center;
        ClearAnimation();
    }

    private void UpdateImage()
    {
        // Built even when _image is null, so clearing the image installs a drawable with no
        // states.
        var stateListDrawable = new TintedStateListDrawable();
        if (_image != null)
        {
            stateListDrawable.AddState(new[] { -Android.Resource.Attribute.StateChecked }, _image, _tintColor);
            stateListDrawable.AddState(new[] { Android.Resource.Attribute.StateChecked }, _image, _checkedTintColor);
        }

        // The second argument is the top slot, so the image sits above the text.
        SetCompoundDrawablesWithIntrinsicBounds(null, stateListDrawable, null, null);
        // An empty state list replaces the default radio indicator, so nothing is drawn for it.
        SetButtonDrawable(new StateListDrawable());
        CompoundDrawablePadding = ContextExtensions.DipsToPixels(Context, 2);
    }

    private void UpdateTextColors()
    {
        var colorStates = new[]
        {
            new[]
            {
                -Android.Resource.Attribute.StateChecked
            },
            new[]
            {
                Android.Resource.Attribute.StateChecked
            }
        };
        // Paired by index with colorStates: unchecked gets _tintColor and checked gets
        // _checkedTintColor.
        var colors = new int[] { _tintColor.ToArgb(), _checkedTintColor.ToArgb() };
        var stateList = new Android.Content.Res.ColorStateList(colorStates, colors);
        SetTextColor(stateList);
    }
}
