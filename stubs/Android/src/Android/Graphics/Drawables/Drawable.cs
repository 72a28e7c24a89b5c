// Stands in for Android.Graphics.Drawables and .Drawables.Shapes (Mono.Android): drawables keep their colour, bounds, tint and state; nothing is drawn.
using Android.Content.Res;
using Android.Graphics.Drawables.Shapes;

namespace Android.Graphics.Drawables
{
    public abstract class Drawable : Java.Lang.Object
    {
        protected Drawable() { }
        protected Drawable(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        int[] _state = Array.Empty<int>();

        public Rect Bounds { get; set; } = new Rect();
        public virtual int IntrinsicWidth => -1;
        public virtual int IntrinsicHeight => -1;
        public virtual int Opacity => -3;
        public virtual int Alpha { get; set; } = 255;
        public ColorFilter ColorFilter { get; private set; }
        public ColorStateList TintList { get; private set; }
        public ICallback Callback { get; set; }
        public virtual bool IsStateful => false;
        public int Level { get; private set; }

        public abstract void Draw(Canvas canvas);
        public virtual void SetAlpha(int alpha) => Alpha = alpha;
        public virtual void SetColorFilter(ColorFilter colorFilter) => ColorFilter = colorFilter;
        public void SetColorFilter(Color color, PorterDuff.Mode mode) => SetColorFilter(new PorterDuffColorFilter(color, mode));
        public void SetColorFilter(int color, PorterDuff.Mode mode) => SetColorFilter(new PorterDuffColorFilter(new Color(color), mode));
        public void ClearColorFilter() => ColorFilter = null;
        public virtual void SetTint(int tintColor) => SetTintList(ColorStateList.ValueOf(new Color(tintColor)));
        public virtual void SetTintList(ColorStateList tint) => TintList = tint;
        /// <summary>
        /// The tint mode is dropped here, while Android keeps it and uses it to blend the tint when
        /// drawing.
        /// </summary>
        public virtual void SetTintMode(PorterDuff.Mode tintMode) { }
        /// <summary>
        /// Unlike Android, which calls OnBoundsChange only when the bounds really change, this stub
        /// calls it on every SetBounds, even with the same values, and stores a new Rect each time.
        /// </summary>
        public void SetBounds(int left, int top, int right, int bottom) { Bounds = new Rect(left, top, right, bottom); OnBoundsChange(Bounds); }
        public void SetBounds(Rect bounds) => SetBounds(bounds.Left, bounds.Top, bounds.Right, bounds.Bottom);
        protected virtual void OnBoundsChange(Rect bounds) { }
        public virtual Drawable Mutate() => this;
        public virtual Drawable Current => this;
        /// <summary>
        /// Android's base Drawable gives null here. This stub gives a ConstantState whose
        /// NewDrawable hands back this same instance instead of a new drawable, so every drawable
        /// made from it shares one state.
        /// </summary>
        public virtual ConstantState GetConstantState() => new ConstantState(this);
        public void InvalidateSelf() => Callback?.InvalidateDrawable(this);
        public int[] GetState() => _state;
        public virtual bool SetState(int[] stateSet) { _state = stateSet ?? Array.Empty<int>(); return OnStateChange(_state); }
        protected virtual bool OnStateChange(int[] state) => false;
        /// <summary>
        /// Always gives true and never calls an OnLevelChange hook. In Android the base method
        /// gives false when the level does not change or the subclass does not react.
        /// </summary>
        public bool SetLevel(int level) { Level = level; return true; }
        /// <summary>
        /// Always true, unlike Android, which reports whether visibility actually changed.
        /// </summary>
        public virtual bool SetVisible(bool visible, bool restart) => true;

        public interface ICallback
        {
            void InvalidateDrawable(Drawable who);
        }

        public class ConstantState : Java.Lang.Object
        {
            readonly Drawable _drawable;
            public ConstantState(Drawable drawable) { _drawable = drawable; }
            public Drawable NewDrawable() => _drawable;
            public Drawable NewDrawable(Resources res) => _drawable;
        }
    }

    public class ColorDrawable : Drawable
    {
        public ColorDrawable() { }
        public ColorDrawable(Color color) { Color = color; }
        protected ColorDrawable(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public Color Color { get; set; }
        public override int Opacity => Color.A == 255 ? -1 : Color.A == 0 ? -2 : -3;
        public override void Draw(Canvas canvas) => canvas.DrawRect(Bounds, new Paint { Color = Color });
        public void SetColor(int color) => Color = new Color(color);
    }

    public class BitmapDrawable : Drawable
    {
        public BitmapDrawable() { }
        public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Resources res, Bitmap bitmap) { Bitmap = bitmap; }
        public BitmapDrawable(Resources res, string filepath) { Bitmap = BitmapFactory.DecodeFile(filepath); }

        public Bitmap Bitmap { get; private set; }
        public Android.Views.GravityFlags Gravity { get; set; }
        public Shader.TileMode TileModeX { get; set; }
        public Shader.TileMode TileModeY { get; set; }
        public override int IntrinsicWidth => Bitmap?.Width ?? -1;
        public override int IntrinsicHeight => Bitmap?.Height ?? -1;
        public override void Draw(Canvas canvas)
        {
            if (Bitmap != null)
                canvas.DrawBitmap(Bitmap, null, Bounds, null);
        }
    }

    public class GradientDrawable : Drawable
    {
        public GradientDrawable() { }
        public GradientDrawable(Orientation orientation, int[] colors) { GradientOrientation = orientation; Colors = colors; }

        public Orientation GradientOrientation { get; set; }
        public int[] Colors { get; private set; }
        public ColorStateList Color { get; private set; }
        public float CornerRadius { get; private set; }
        public float[] CornerRadii { get; private set; }
        public ShapeType Shape { get; private set; }
        public int StrokeWidth { get; private set; }
        public ColorStateList StrokeColor { get; private set; }

        public void SetColor(int argb) => Color = ColorStateList.ValueOf(new Color(argb));
        public void SetColor(ColorStateList colorStateList) => Color = colorStateList;
        public void SetColors(int[] colors) => Colors = colors;
        public void SetCornerRadius(float radius) => CornerRadius = radius;
        public void SetCornerRadii(float[] radii) => CornerRadii = radii;
        public void SetShape(ShapeType shape) => Shape = shape;
        public void SetStroke(int width, int color) { StrokeWidth = width; StrokeColor = ColorStateList.ValueOf(new Color(color)); }
        public void SetStroke(int width, Color color) => SetStroke(width, color.ToArgb());
        public void SetStroke(int width, ColorStateList colorStateList) { StrokeWidth = width; StrokeColor = colorStateList; }
        public void SetSize(int width, int height) { _width = width; _height = height; }
        int _width = -1, _height = -1;
        public override int IntrinsicWidth => _width;
        public override int IntrinsicHeight => _height;
        /// <summary>
        /// Draws nothing, unlike Android, which paints the shape, fill, stroke and corners into the
        /// bounds.
        /// </summary>
        public override void Draw(Canvas canvas) { }

        public enum Orientation { BlTr, BottomTop, BrTl, LeftRight, RightLeft, TlBr, TopBottom, TrBl }
    }

    public enum ShapeType { Rectangle, Oval, Line, Ring }

    public class ShapeDrawable : Drawable
    {
        public ShapeDrawable() { }
        public ShapeDrawable(Shape s) { Shape = s; }

        public Shape Shape { get; set; }
        public Paint Paint { get; } = new Paint();
        int _width = -1, _height = -1;
        public override int IntrinsicWidth => _width;
        public override int IntrinsicHeight => _height;
        public void SetIntrinsicWidth(int width) => _width = width;
        public void SetIntrinsicHeight(int height) => _height = height;
        /// <summary>
        /// Padding is ignored in this stub.
        /// </summary>
        public void SetPadding(int left, int top, int right, int bottom) { }
        public override void Draw(Canvas canvas) => Shape?.Draw(canvas, Paint);
    }

    public class DrawableContainer : Drawable
    {
        protected readonly List<Drawable> Children = new List<Drawable>();

        public DrawableContainer() { }
        protected DrawableContainer(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
        int _index = -1;

        public override Drawable Current => _index >= 0 && _index < Children.Count ? Children[_index] : null;
        public virtual bool SelectDrawable(int idx) { var changed = idx != _index; _index = idx; return changed; }
        public override void Draw(Canvas canvas) => Current?.Draw(canvas);
    }

    public class StateListDrawable : DrawableContainer
    {
        readonly List<int[]> _states = new List<int[]>();

        public StateListDrawable() { }
        protected StateListDrawable(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public override bool IsStateful => true;
        public int StateCount => _states.Count;

        public void AddState(int[] stateSet, Drawable drawable)
        {
            _states.Add(stateSet ?? Array.Empty<int>());
            Children.Add(drawable);
            OnStateChange(GetState());
        }

        public int[] GetStateSet(int index) => _states[index];
        public Drawable GetStateDrawable(int index) => Children[index];

        // The first state set matched by the current state wins; a negative id requires the state to be absent.
        protected override bool OnStateChange(int[] state)
        {
            for (var i = 0; i < _states.Count; i++)
            {
                if (_states[i].All(s => s < 0 ? !state.Contains(-s) : state.Contains(s)))
                    return SelectDrawable(i);
            }
            return SelectDrawable(-1);
        }
    }

    public class LayerDrawable : Drawable
    {
        readonly Drawable[] _layers;

        public LayerDrawable(Drawable[] layers) { _layers = layers ?? Array.Empty<Drawable>(); }

        public int NumberOfLayers => _layers.Length;
        public Drawable GetDrawable(int index) => _layers[index];
        public void SetLayerInset(int index, int l, int t, int r, int b) { }
        public override void Draw(Canvas canvas) { foreach (var d in _layers) d?.Draw(canvas); }
    }

    public class InsetDrawable : Drawable
    {
        /// <summary>
        /// All inset arguments are ignored, so the wrapped drawable draws as if its inset were
        /// zero.
        /// </summary>
        public InsetDrawable(Drawable drawable, int inset) { Drawable = drawable; }
        public InsetDrawable(Drawable drawable, int insetLeft, int insetTop, int insetRight, int insetBottom) { Drawable = drawable; }
        public Drawable Drawable { get; }
        public override void Draw(Canvas canvas) => Drawable?.Draw(canvas);
    }

    public class RippleDrawable : LayerDrawable
    {
        /// <summary>
        /// The mask is ignored and no ripple is ever drawn. Only the content becomes a layer.
        /// </summary>
        public RippleDrawable(ColorStateList color, Drawable content, Drawable mask) : base(content == null ? Array.Empty<Drawable>() : new[] { content }) { Color = color; }
        public ColorStateList Color { get; private set; }
        public void SetColor(ColorStateList color) => Color = color;
    }

    public class AnimationDrawable : DrawableContainer
    {
        public bool OneShot { get; set; }
        public bool IsRunning { get; private set; }
        /// <summary>
        /// The frame duration is dropped. Start and Stop only flip IsRunning and never advance
        /// frames.
        /// </summary>
        public void AddFrame(Drawable frame, int duration) => Children.Add(frame);
        public void Start() => IsRunning = true;
        public void Stop() => IsRunning = false;
    }
}

namespace Android.Graphics.Drawables.Shapes
{
    public abstract class Shape : Java.Lang.Object
    {
        public float Width { get; private set; }
        public float Height { get; private set; }
        public void Resize(float width, float height) { Width = width; Height = height; }
        public abstract void Draw(Canvas canvas, Paint paint);
    }

    public class RectShape : Shape
    {
        public override void Draw(Canvas canvas, Paint paint) => canvas.DrawRect(0, 0, Width, Height, paint);
    }

    public class OvalShape : RectShape
    {
        public override void Draw(Canvas canvas, Paint paint) => canvas.DrawOval(0, 0, Width, Height, paint);
    }

    public class RoundRectShape : RectShape
    {
        readonly float[] _outerRadii;

        /// <summary>
        /// The inset and the inner radii are ignored. Drawing uses only the first two outer radii,
        /// as one x/y radius for all four corners.
        /// </summary>
        public RoundRectShape(float[] outerRadii, RectF inset, float[] innerRadii) { _outerRadii = outerRadii; }

        public override void Draw(Canvas canvas, Paint paint) => canvas.DrawRoundRect(0, 0, Width, Height, _outerRadii?[0] ?? 0, _outerRadii?[1] ?? 0, paint);
    }
}
