/*
 * Makes a CheckBox look like a rounded chip. The box mark is hidden and a custom drawable
 * background is installed. The background fills with ActiveColor when checked and InactiveColor
 * otherwise, and always has an ActiveColor outline. Text colours use the opposite pairing so text
 * contrasts with the fill. The Checked setter appends a tick to the title. On every layout the
 * width is reset from a measurement of the title plus tick, so toggling does not change the chip's
 * size. Value carries an arbitrary payload for callers.
 */
using System;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia;

public class OptionChipButton : Android.Widget.CheckBox
{
    private Color _inactiveColor;
    private Color _activeColor;

    private string _titleText;

    /// <summary>
    /// Not read anywhere in this class; it is a payload slot for callers.
    /// </summary>
    public object Value { get; set; }

    public string TitleText
    {
        get => _titleText;
        set
        {
            // Until the Checked setter next runs, Text holds the bare title without the tick
            // suffix.
            _titleText = value;
            Text = _titleText;
        }
    }

    public override bool Checked
    {
        get => base.Checked;
        set
        {
            base.Checked = value;

            // When unchecked, Text becomes the title followed by a single space.
            var tick = string.Empty;
            if (Checked)
                tick = AppStrings.TickSymbol;

            Text = _titleText + " " + tick;
        }
    }

    public Color InactiveColor
    {
        get => _inactiveColor;
        set
        {
            _inactiveColor = value;
            // This updates only the text colour list; the background reads both colour properties
            // each time it is drawn.
            UpdateColors();
        }
    }

    public Color ActiveColor
    {
        get => _activeColor;
        set
        {
            _activeColor = value;
            UpdateColors();
        }
    }

    public OptionChipButton(Context context)
        : base(context)
    {
        Initialize();
    }

    public OptionChipButton(Context context, IAttributeSet attrs)
        : base(context, attrs)
    {
        Initialize();
    }

    protected OptionChipButton(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
        : base(javaReference, transfer)
    {
        Initialize();
    }

    public OptionChipButton(Context context, IAttributeSet attrs, int defStyle)
        : base(context, attrs, defStyle)
    {
        Initialize();
    }

    private void Initialize()
    {
        // Fields are assigned directly rather than through the properties, so UpdateColors does
        // not run here and text colours stay at their defaults until a colour property is set.
        _inactiveColor = ColorHelper.Aluminium;
        _activeColor = ColorHelper.DuctTape;

        SetTextSize(ComplexUnitType.Px, Resources!.GetDimensionPixelSize(Resource.Dimension.medium_title_text_size));

        Gravity = Android.Views.GravityFlags.Center;
        SetMaxLines(1);

        Background = new RadioChipButtonBackground(this);
        // An empty StateListDrawable has no entries, so no check box mark is drawn.
        SetButtonDrawable(new StateListDrawable());

        // The vertical padding dimension is applied to all four sides.
        var padding = Resources.GetDimensionPixelSize(Resource.Dimension.checkbox_option_button_content_vertical_padding);

        SetPadding(padding, padding, padding, padding);

        SetHighlightColor(Color.Transparent);
    }

    private void UpdateColors()
    {
        UpdateTextColors();
    }

    private void UpdateTextColors()
    {
        // A negative attribute id matches when the state is absent. Colours pair with state sets
        // by index: unchecked text uses _activeColor and checked text uses _inactiveColor.
        var states = new[]
        {
            new[] { -Android.Resource.Attribute.StateChecked },
            new[] { Android.Resource.Attribute.StateChecked }
        };
        var colors = new[]
        {
            _activeColor.ToArgb(),
            _inactiveColor.ToArgb()
        };

        var listColors = new ColorStateList(states, colors);

        SetTextColor(listColors);
    }

    protected override void OnLayout(bool changed, int left, int top, int right, int bottom)
    {
        base.OnLayout(changed, left, top, right, bottom);

        // The laid-out height becomes the exact height used to measure the text.
        var currentHeight = bottom - top;
        UpdateButtonWidth(currentHeight);
    }

    private void UpdateButtonWidth(int currentHeight)
    {
        // These are pixels, because SetWidth takes pixels. If the measured text is 100 px wide,
        // the width becomes 100 + 16 * 2 = 132.
        var sideMargins = 16;
        var estimatedButtonWith = GetButtonMaximumWidth(currentHeight) + sideMargins * 2;

        SetWidth(estimatedButtonWith);
    }

    private string GetFullTitleText()
    {
        var fullTitle = _titleText + " " + AppStrings.TickSymbol;
        return fullTitle;
    }

    private int GetButtonMaximumWidth(int height)
    {
        // Measuring with the tick always included keeps the width the same whether the chip is
        // checked or not.
        var fullTitle = GetFullTitleText();

        var tempText = ConstructTempTextView(fullTitle);
        var heightMeasureSpec = MeasureSpec.MakeMeasureSpec(height, MeasureSpecMode.Exactly);
        tempText.Measure(ViewGroup.LayoutParams.WrapContent,
            heightMeasureSpec);

        return tempText.MeasuredWidth;
    }

    private TextView ConstructTempTextView(string title)
    {
        // Only the text and the text size are copied to this throwaway view, so other text styling
        // does not affect the measurement.
        var textView = new TextView(Context)
        {
            Text = title
        };
        textView.SetTextSize(ComplexUnitType.Px, TextSize);
        return textView;
    }
}

public class RadioChipButtonBackground : Drawable
{
    private OptionChipButton _chipButton;

    public RadioChipButtonBackground(OptionChipButton owner)
    {
        _chipButton = owner;
    }

    public override void Draw(Canvas canvas)
    {
        var backgroundColor = _chipButton.Checked ? _chipButton.ActiveColor : _chipButton.InactiveColor;
        var strokeColor = _chipButton.ActiveColor;

        // The corner radius is five times what DipsToPixels returns for 1.
        var cornerRadius = _chipButton.Context.DipsToPixels(1) * 5;

        // Insetting by 1 px on each side keeps the 1 px stroke inside the bounds. For 132x48
        // bounds, the rectangle is (1, 1, 131, 47).
        var rectF = new RectF(1, 1, Bounds.Width()-1, Bounds.Height()-1);

        var borderCornerRadii = new PointF
        {
            X = cornerRadius, Y = cornerRadius
        };
        var endCornerRadii = new PointF
        {
            X = cornerRadius, Y = cornerRadius         
        };
        var bastEndCornerRadii = new PointF
        {
            X = cornerRadius, Y = cornerRadius     
        };
        var borderEndCornerRadii = new PointF
        {
            X = cornerRadius, Y = cornerRadius     
        };


        var path = new Path();
        // AddRoundRect takes eight floats, an x/y radius pair for each corner in order. All four
        // corners get the same radius here, with X used for both values.
        path.AddRoundRect(rectF,
            new float[] { borderCornerRadii.X, borderCornerRadii.X,
                          endCornerRadii.X, endCornerRadii.X,
                          borderEndCornerRadii.X, borderEndCornerRadii.X,
                          bastEndCornerRadii.X, bastEndCornerRadii.X},
            Path.Direction.Cw);

        var paint = new Paint();
        paint.AntiAlias = true;
        paint.SetStyle(Paint.Style.Fill);
        paint.Color = backgroundColor;
        canvas.DrawPath(path, paint);

        // The same path and paint are reused: the fill goes first, then the outline is stroked on
        // top of it.
        paint.SetStyle(Paint.Style.Stroke);
        paint.Color = strokeColor;
        paint.StrokeWidth = 1;
        canvas.DrawPath(path, paint);
    }

    public override void SetAlpha(int alpha)
    {
    }

    public override void SetColorFilter(ColorFilter colorFilter)
    {
    }

    public override int Opacity => (int)Format.Rgba8888;
}
