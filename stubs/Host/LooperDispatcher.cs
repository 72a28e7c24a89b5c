// Stands in for what the Android build of MAUI and Mono.Android give the UI thread and the net10.0 builds lack:
// MAUI's Dispatcher over the Android Looper (DispatcherProvider, timers) and the UI thread's SynchronizationContext,
// so awaits and dispatched work come back to the main looper that the host pumps.
using Android.OS;
using Microsoft.Maui.Dispatching;

namespace Host
{
    sealed class LooperDispatcherProvider : IDispatcherProvider
    {
        readonly Dictionary<Looper, LooperDispatcher> _dispatchers = new Dictionary<Looper, LooperDispatcher>();

        /// <summary>The dispatcher of the calling thread's looper; none on a thread without one (as on Android).</summary>
        public IDispatcher GetForCurrentThread()
        {
            var looper = Looper.MyLooper();
            if (looper == null)
                return null;
            lock (_dispatchers)
            {
                if (!_dispatchers.TryGetValue(looper, out var dispatcher))
                    _dispatchers[looper] = dispatcher = new LooperDispatcher(looper);
                return dispatcher;
            }
        }
    }

    sealed class LooperDispatcher : IDispatcher
    {
        readonly Looper _looper;
        readonly Handler _handler;

        public LooperDispatcher(Looper looper)
        {
            _looper = looper;
            _handler = new Handler(looper);
        }

        public bool IsDispatchRequired => !_looper.IsCurrentThread;
        public bool Dispatch(Action action) => _handler.Post(action);
        public bool DispatchDelayed(TimeSpan delay, Action action) => _handler.PostDelayed(action, (long)delay.TotalMilliseconds);
        public IDispatcherTimer CreateTimer() => new LooperTimer(_handler);
    }

    sealed class LooperTimer : IDispatcherTimer
    {
        readonly Handler _handler;
        readonly Action _tick;

        public LooperTimer(Handler handler)
        {
            _handler = handler;
            _tick = OnTick;
        }

        public TimeSpan Interval { get; set; }
        public bool IsRepeating { get; set; } = true;
        public bool IsRunning { get; private set; }
        public event EventHandler Tick;

        public void Start()
        {
            if (IsRunning)
                return;
            IsRunning = true;
            _handler.PostDelayed(_tick, (long)Interval.TotalMilliseconds);
        }

        public void Stop()
        {
            IsRunning = false;
            _handler.RemoveCallbacks(_tick);
        }

        void OnTick()
        {
            if (!IsRunning)
                return;
            if (IsRepeating)
                _handler.PostDelayed(_tick, (long)Interval.TotalMilliseconds);
            else
                IsRunning = false;
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>The UI thread's SynchronizationContext: posts run on the main looper.</summary>
    sealed class LooperSynchronizationContext : SynchronizationContext
    {
        readonly Looper _looper;
        readonly Handler _handler;

        public LooperSynchronizationContext(Looper looper)
        {
            _looper = looper;
            _handler = new Handler(looper);
        }

        public override SynchronizationContext CreateCopy() => this;
        public override void Post(SendOrPostCallback d, object state) => _handler.Post(() => d(state));

        public override void Send(SendOrPostCallback d, object state)
        {
            if (_looper.IsCurrentThread)
            {
                d(state);
                return;
            }
            using var done = new ManualResetEventSlim();
            _handler.Post(() =>
            {
                try { d(state); }
                finally { done.Set(); }
            });
            done.Wait();
        }
    }
}
