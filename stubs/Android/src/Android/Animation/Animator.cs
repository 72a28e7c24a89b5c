// Stands in for Android.Animation (Mono.Android): property animators reach their end values at once (nothing is drawn) and tell listeners and update handlers.
namespace Android.Animation
{
    public interface ITimeInterpolator : Android.Runtime.IJavaObject, IDisposable
    {
        float GetInterpolation(float input);
    }

    public abstract class Animator : Java.Lang.Object
    {
        readonly List<IAnimatorListener> _listeners = new List<IAnimatorListener>();

        public virtual long Duration { get; set; } = 300;
        public long StartDelay { get; set; }
        public bool IsRunning { get; protected set; }
        public bool IsStarted { get; protected set; }
        public event EventHandler AnimationStart;
        public event EventHandler AnimationEnd;
        public event EventHandler AnimationCancel;

        public void AddListener(IAnimatorListener listener) => _listeners.Add(listener);
        public void RemoveListener(IAnimatorListener listener) => _listeners.Remove(listener);
        public void RemoveAllListeners() => _listeners.Clear();
        public virtual Animator SetDuration(long duration) { Duration = duration; return this; }
        /// <summary>
        /// The interpolator is dropped; Android uses it to shape in-between values, which are never
        /// produced here.
        /// </summary>
        public void SetInterpolator(ITimeInterpolator value) { }
        public void SetTarget(Java.Lang.Object target) => Target = target;
        public Java.Lang.Object Target { get; private set; }

        public virtual void Start()
        {
            IsStarted = true;
            AnimationStart?.Invoke(this, EventArgs.Empty);
            foreach (var l in _listeners.ToList()) l.OnAnimationStart(this);
            Run();
            IsStarted = false;
            AnimationEnd?.Invoke(this, EventArgs.Empty);
            foreach (var l in _listeners.ToList()) l.OnAnimationEnd(this);
        }

        protected virtual void Run() { }

        /// <summary>
        /// Android notifies cancel only for a started or running animation and then also calls
        /// OnAnimationEnd; here cancel listeners fire on every call and no end callback follows.
        /// </summary>
        public virtual void Cancel()
        {
            AnimationCancel?.Invoke(this, EventArgs.Empty);
            foreach (var l in _listeners.ToList()) l.OnAnimationCancel(this);
        }

        public virtual void End() { }

        public interface IAnimatorListener : Android.Runtime.IJavaObject, IDisposable
        {
            void OnAnimationCancel(Animator animation);
            void OnAnimationEnd(Animator animation);
            void OnAnimationRepeat(Animator animation);
            void OnAnimationStart(Animator animation);
        }
    }

    public abstract class AnimatorListenerAdapter : Java.Lang.Object, Animator.IAnimatorListener
    {
        public virtual void OnAnimationCancel(Animator animation) { }
        public virtual void OnAnimationEnd(Animator animation) { }
        public virtual void OnAnimationRepeat(Animator animation) { }
        public virtual void OnAnimationStart(Animator animation) { }
    }

    public class ValueAnimator : Animator
    {
        float[] _floats = { 0f, 1f };
        int[] _ints;

        public object AnimatedValue { get; private set; }
        public float AnimatedFraction { get; private set; }
        /// <summary>
        /// Stored only: Android replays the animation this many times and calls OnAnimationRepeat,
        /// which nothing here does.
        /// </summary>
        public int RepeatCount { get; set; }
        public event EventHandler<AnimatorUpdateEventArgs> Update;
        readonly List<IAnimatorUpdateListener> _updateListeners = new List<IAnimatorUpdateListener>();

        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { _floats = values };
        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { _ints = values };
        public void SetFloatValues(params float[] values) { _floats = values; _ints = null; }
        public void SetIntValues(params int[] values) => _ints = values;
        public void AddUpdateListener(IAnimatorUpdateListener listener) => _updateListeners.Add(listener);
        public new ValueAnimator SetDuration(long duration) { Duration = duration; return this; }

        protected override void Run()
        {
            AnimatedFraction = 1f;
            AnimatedValue = _ints != null ? (object)_ints[^1] : _floats[^1];
            Apply(AnimatedValue);
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
            foreach (var l in _updateListeners.ToList()) l.OnAnimationUpdate(this);
        }

        internal virtual void Apply(object value) { }

        public interface IAnimatorUpdateListener : Android.Runtime.IJavaObject, IDisposable
        {
            void OnAnimationUpdate(ValueAnimator animation);
        }

        public class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation) { Animation = animation; }
            public ValueAnimator Animation { get; }
        }
    }

    public sealed class ObjectAnimator : ValueAnimator
    {
        string _property;

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            var a = new ObjectAnimator { _property = propertyName };
            a.SetTarget(target);
            a.SetFloatValues(values);
            return a;
        }

        public static ObjectAnimator OfInt(Java.Lang.Object target, string propertyName, params int[] values)
        {
            var a = new ObjectAnimator { _property = propertyName };
            a.SetTarget(target);
            a.SetIntValues(values);
            return a;
        }

        // Sets the target's property (alpha, translationX ...) to the end value, as the animation's last frame does.
        internal override void Apply(object value)
        {
            var name = char.ToUpperInvariant(_property[0]) + _property.Substring(1);
            var p = Target?.GetType().GetProperty(name);
            if (p != null && p.CanWrite)
                p.SetValue(Target, Convert.ChangeType(value, p.PropertyType));
        }
    }

    public sealed class AnimatorSet : Animator
    {
        readonly List<Animator> _items = new List<Animator>();
        public void PlayTogether(params Animator[] items) => _items.AddRange(items);
        public void PlaySequentially(params Animator[] items) => _items.AddRange(items);
        /// <summary>
        /// Android starts PlayTogether animations at once and PlaySequentially ones one after
        /// another; here both kinds start in the order added, each finishing before the next
        /// starts.
        /// </summary>
        protected override void Run() { foreach (var a in _items) a.Start(); }
    }
}
