/*
 * Renders a single PIN digit slot as a custom view. When Number is set, the setter stores it,
 * redraws and raises a change notification. OnDraw paints a filled black dot in the middle only
 * while a value is present, so the digit itself is never drawn.
 */
using System;
using Android.Content;
using Android.Graphics;
using Android.Util;

namespace JalneTia;

public class PinNumberEdit : ViewBase
{
    private string? _number;

    public string? Number
    {
        get => _number;
        set
        {
            // Assigning the same value again returns early, so no redraw or property-changed
            // notification happens.
            if (_number == value)
                return;
            
            _number = value;
            Invalidate();
            
            RaisePropertyChanged(nameof(Number));
        }
    }

    public PinNumberEdit(Context context)
        : base(context)
    {
        Initialize();
    }

    public PinNumberEdit(Context context, IAttributeSet attrs)
        : base(context, attrs)
    {
        Initialize();
    }

    protected PinNumberEdit(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer)
        : base(javaReference, transfer)
    {
        Initialize();
    }

    public PinNumberEdit(Context context, IAttributeSet attrs, int defStyle)
        : base(context, attrs, defStyle)
    {
        Initialize();
    }

    void Initialize()
    {
    }

    protected override void OnDraw(Canvas canvas)
    {
        base.OnDraw(canvas);

        var rect = new RectF(10, 0, Width, Height);

        var circlePaint = new Paint
        {
            AntiAlias = true
        };

        // Any non-null value draws the dot, including an empty string; null leaves the slot blank.
        if (_number != null)
        {
            // Despite its name, radius is used as the dot's diameter. For an 80x80 view: radius
            // 20, circleX = 40 - 10 = 30, circleY = 30, so the oval spans 30..50 on both axes and
            // sits centred.
            var radius = (float)Width / 4;
            var circleX = (float)Width / 2 - radius / 2;
            var circleY = (float)Height / 2 - radius / 2;
            var circleEdge = new RectF(circleX, circleY, circleX + radius, circleY + radius);
            circlePaint.SetStyle(Paint.Style.Fill);
            circlePaint.Color = Color.Black;
            canvas.DrawOval(circleEdge, circlePaint);
        }
    }
}
