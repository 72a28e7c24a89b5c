// Stands in for Android.Views.Animations (Mono.Android): view animations end at once (nothing is drawn) and tell their listeners and events that they started and ended.
using Android.Content;

namespace Android.Views.Animations
{
    /// <summary>
    /// Imitates Android.Views.Animations: Run raises start, applies and raises end in one call, so
    /// an animation ends as soon as it runs. Among these classes, only AlphaAnimation with
    /// FillAfter changes the view, and AnimationSet applies its children in order.
    /// </summary>
    public enum Dimension { Absolute = 0, RelativeToSelf = 1, RelativeToParent = 2 }

    public abstract class Animation : Java.Lang.Object
    {
        public long Duration { get; set; }
        public long StartOffset { get; set; }
        public bool FillAfter { get; set; }
        public bool FillBefore { get; set; } = true;
        public int RepeatCount { get; set; }
        public RepeatMode RepeatMode { get; set; } = RepeatMode.Restart;
        public IInterpolator Interpolator { get; set; }
        public bool HasStarted { get; private set; }
        public bool HasEnded { get; private set; }
        public event EventHandler<AnimationStartEventArgs> AnimationStart;
        public event EventHandler<AnimationEndEventArgs> AnimationEnd;
        public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;
        IAnimationListener _listener;

        public void SetAnimationListener(IAnimationListener listener) => _listener = listener;
        public void Start() => HasStarted = true;
        public void Cancel() => HasEnded = true;
        public void Reset() { HasStarted = false; HasEnded = false; }

        internal void Run(View view)
        {
            HasStarted = true;
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            _listener?.OnAnimationStart(this);
            Apply(view);
            HasEnded = true;
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
            _listener?.OnAnimationEnd(this);
        }

        internal virtual void Apply(View view) { }

        public interface IAnimationListener : Android.Runtime.IJavaObject, IDisposable
        {
            void OnAnimationEnd(Animation animation);
            void OnAnimationRepeat(Animation animation);
            void OnAnimationStart(Animation animation);
        }

        public class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation) { Animation = animation; }
            public Animation Animation { get; }
        }

        public class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation) { Animation = animation; }
            public Animation Animation { get; }
        }

        public class AnimationRepeatEventArgs : EventArgs
        {
            public AnimationRepeatEventArgs(Animation animation) { Animation = animation; }
            public Animation Animation { get; }
        }
    }

    public enum RepeatMode { Restart = 1, Reverse = 2 }

    public class AlphaAnimation : Animation
    {
        readonly float _to;
        public AlphaAnimation(float fromAlpha, float toAlpha) { _to = toAlpha; }
        internal override void Apply(View view) { if (FillAfter) view.Alpha = _to; }
    }

    public class TranslateAnimation : Animation
    {
        public TranslateAnimation(float fromXDelta, float toXDelta, float fromYDelta, float toYDelta) { }
        public TranslateAnimation(Dimension fromXType, float fromXValue, Dimension toXType, float toXValue, Dimension fromYType, float fromYValue, Dimension toYType, float toYValue) { }
    }

    public class ScaleAnimation : Animation
    {
        public ScaleAnimation(float fromX, float toX, float fromY, float toY) { }
        public ScaleAnimation(float fromX, float toX, float fromY, float toY, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }

    public class RotateAnimation : Animation
    {
        public RotateAnimation(float fromDegrees, float toDegrees) { }
        public RotateAnimation(float fromDegrees, float toDegrees, Dimension pivotXType, float pivotXValue, Dimension pivotYType, float pivotYValue) { }
    }

    public class AnimationSet : Animation
    {
        readonly List<Animation> _animations = new List<Animation>();
        public AnimationSet(bool shareInterpolator) { }
        public void AddAnimation(Animation a) => _animations.Add(a);
        internal override void Apply(View view) { foreach (var a in _animations) a.Apply(view); }
    }

    /// <summary>An anim/ resource: a plain animation of the file's root kind (alpha, translate, scale, rotate, set).</summary>
    public static class AnimationUtils
    {
        /// <summary>
        /// Ignores the id and always gives an empty AnimationSet, unlike Android, which inflates
        /// the resource and throws when it is not found.
        /// </summary>
        public static Animation LoadAnimation(Context context, int id) => new AnimationSet(true);
        public static long CurrentAnimationTimeMillis() => Android.OS.SystemClock.UptimeMillis();
    }

    public interface IInterpolator : Android.Animation.ITimeInterpolator { }

    public class LinearInterpolator : Java.Lang.Object, IInterpolator { public float GetInterpolation(float input) => input; }
    public class AccelerateInterpolator : Java.Lang.Object, IInterpolator { public float GetInterpolation(float input) => input * input; }
    public class DecelerateInterpolator : Java.Lang.Object, IInterpolator
    {
        public DecelerateInterpolator() { }
        public DecelerateInterpolator(float factor) { }
        public float GetInterpolation(float input) => 1 - (1 - input) * (1 - input);
    }
    public class AccelerateDecelerateInterpolator : Java.Lang.Object, IInterpolator { public float GetInterpolation(float input) => (float)(System.Math.Cos((input + 1) * System.Math.PI) / 2 + 0.5); }
    /// <summary>
    /// Returns input unchanged, unlike Android's curve, which passes 1 before settling at it.
    /// </summary>
    public class OvershootInterpolator : Java.Lang.Object, IInterpolator { public float GetInterpolation(float input) => input; }
}
