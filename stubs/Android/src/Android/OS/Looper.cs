// Stands in for Android.OS Looper, Handler, HandlerThread, Message and SystemClock (Mono.Android): a message queue per thread; the main looper's queue runs when the host pumps it (Loop, RunPending).
using Android.Runtime;

namespace Android.OS
{
    /// <summary>
    /// Each thread has at most one Looper holding a list of (due time, sequence, key, work) items.
    /// RunPending runs, in order of due time and then sequence, every item that is due. Loop
    /// repeats that, sleeping until the next due time or an Enqueue signal. Handlers post into a
    /// looper's list keyed by the action, runnable or Message, which is how the Remove calls find
    /// items.
    /// </summary>
    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic] static Looper _current;
        static Looper _main;
        static readonly object MainGate = new object();

        readonly List<(long Due, long Seq, object Key, Action Work)> _queue = new List<(long, long, object, Action)>();
        readonly AutoResetEvent _signal = new AutoResetEvent(false);
        long _seq;
        bool _quit;

        Looper(Thread thread) { Thread = thread; }

        public Thread Thread { get; }
        public bool IsCurrentThread => Thread == System.Threading.Thread.CurrentThread;
        public MessageQueue Queue => new MessageQueue(this);

        /// <summary>The UI thread's looper: the thread that prepared it, else the first thread that asked for it.</summary>
        public static Looper MainLooper
        {
            get
            {
                lock (MainGate)
                {
                    if (_main == null)
                        _current = _main = new Looper(System.Threading.Thread.CurrentThread);
                    return _main;
                }
            }
        }

        public static Looper MyLooper() => _current;

        public static void Prepare()
        {
            if (_current != null)
                throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            _current = new Looper(System.Threading.Thread.CurrentThread);
        }

        public static void PrepareMainLooper()
        {
            lock (MainGate)
            {
                _current ??= new Looper(System.Threading.Thread.CurrentThread);
                _main = _current;
            }
        }

        /// <summary>Runs this thread's queue until Quit.</summary>
        public static void Loop()
        {
            var me = _current ?? throw new Java.Lang.RuntimeException("No Looper; Looper.prepare() wasn't called on this thread.");
            while (!me._quit)
            {
                var wait = me.RunPending();
                if (!me._quit)
                    me._signal.WaitOne(wait < 0 ? Timeout.Infinite : (int)System.Math.Min(wait, int.MaxValue));
            }
        }

        /// <summary>
        /// Android's Quit drops pending messages and QuitSafely drops only future ones. Here both
        /// just stop Loop: the queue is kept, and items already due in the current pass still run.
        /// </summary>
        public void Quit() { _quit = true; _signal.Set(); }
        public void QuitSafely() => Quit();

        internal void Enqueue(object key, Action work, long delayMillis)
        {
            lock (_queue)
                _queue.Add((SystemClock.UptimeMillis() + System.Math.Max(0, delayMillis), _seq++, key, work));
            _signal.Set();
        }

        internal void Remove(object key)
        {
            lock (_queue)
                _queue.RemoveAll(i => Equals(i.Key, key));
        }

        internal void RemoveAll(Func<object, bool> match)
        {
            lock (_queue)
                _queue.RemoveAll(i => match(i.Key));
        }

        internal bool Post(Action work) { Enqueue(work, work, 0); return true; }

        /// <summary>Runs the work that is due now, on the calling thread. Returns milliseconds until the next
        /// queued work is due, or -1 when the queue is empty.</summary>
        public long RunPending()
        {
            while (true)
            {
                (long Due, long Seq, object Key, Action Work) next;
                lock (_queue)
                {
                    if (_queue.Count == 0)
                        return -1;
                    next = _queue.OrderBy(i => i.Due).ThenBy(i => i.Seq).First();
                    var wait = next.Due - SystemClock.UptimeMillis();
                    if (wait > 0)
                        return wait;
                    _queue.Remove(next);
                }
                Interlocked.Increment(ref _runCount);
                Interlocked.Increment(ref _working);
                try
                {
                    next.Work();
                }
                finally
                {
                    Interlocked.Decrement(ref _working);
                }
            }
        }

        /// <summary>Runs queued work, waiting for delayed work, until the queue is empty or the timeout passes.</summary>
        public void RunUntilIdle(int timeoutMillis = 10000)
        {
            var end = SystemClock.UptimeMillis() + timeoutMillis;
            long wait;
            while ((wait = RunPending()) >= 0 && SystemClock.UptimeMillis() < end)
                Thread.Sleep((int)System.Math.Min(wait, System.Math.Max(0, end - SystemClock.UptimeMillis())));
        }

        public int PendingCount { get { lock (_queue) return _queue.Count; } }

        /// <summary>How many work items this looper has run (a host waits for it to stand still).</summary>
        public long RunCount => Interlocked.Read(ref _runCount);
        long _runCount;
        /// <summary>Whether the looper's thread is running queued work now.</summary>
        public bool IsWorking => Volatile.Read(ref _working) > 0;
        int _working;
    }

    public sealed class MessageQueue : Java.Lang.Object
    {
        readonly Looper _looper;
        internal MessageQueue(Looper looper) { _looper = looper; }
        public bool IsIdle => _looper.PendingCount == 0;
    }

    public class Handler : Java.Lang.Object
    {
        readonly Action<Message> _callback;

        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { Looper = looper ?? Looper.MainLooper; }
        public Handler(Looper looper, ICallback callback) : this(looper) { if (callback != null) _callback = m => callback.HandleMessage(m); }
        public Handler(Action<Message> handler) : this() { _callback = handler; }
        protected Handler(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { Looper = Looper.MainLooper; }

        public Looper Looper { get; }

        /// <summary>
        /// Posting always returns true, even after Quit, where Android returns false.
        /// </summary>
        public bool Post(Action action) { Looper.Enqueue(action, action, 0); return true; }
        public bool Post(Java.Lang.IRunnable r) { Looper.Enqueue(r, r.Run, 0); return true; }
        public bool PostDelayed(Action action, long delayMillis) { Looper.Enqueue(action, action, delayMillis); return true; }
        public bool PostDelayed(Java.Lang.IRunnable r, long delayMillis) { Looper.Enqueue(r, r.Run, delayMillis); return true; }
        /// <summary>
        /// The -1 delay is clamped to 0 in Enqueue, so this item queues behind others already due,
        /// not at the front as in Android.
        /// </summary>
        public bool PostAtFrontOfQueue(Action action) { Looper.Enqueue(action, action, -1); return true; }
        public void RemoveCallbacks(Action action) => Looper.Remove(action);
        public void RemoveCallbacks(Java.Lang.IRunnable r) => Looper.Remove(r);
        public void RemoveMessages(int what) => Looper.RemoveAll(k => k is Message m && m.Target == this && m.What == what);
        /// <summary>
        /// A null token removes every queued item on this looper, including work from other
        /// handlers. Any other token removes only messages whose Obj is that token, and no
        /// callbacks.
        /// </summary>
        public void RemoveCallbacksAndMessages(Java.Lang.Object token) => Looper.RemoveAll(k => token == null || (k is Message m && m.Obj == token));

        public Message ObtainMessage() => new Message { Target = this };
        public Message ObtainMessage(int what) => new Message { Target = this, What = what };
        public Message ObtainMessage(int what, Java.Lang.Object obj) => new Message { Target = this, What = what, Obj = obj };
        public bool SendMessage(Message msg) => SendMessageDelayed(msg, 0);
        public bool SendEmptyMessage(int what) => SendMessage(ObtainMessage(what));
        public bool SendEmptyMessageDelayed(int what, long delayMillis) => SendMessageDelayed(ObtainMessage(what), delayMillis);
        public bool SendMessageDelayed(Message msg, long delayMillis)
        {
            msg.Target = this;
            Looper.Enqueue(msg, () => DispatchMessage(msg), delayMillis);
            return true;
        }

        public void DispatchMessage(Message msg)
        {
            if (_callback != null)
                _callback(msg);
            else
                HandleMessage(msg);
        }

        public virtual void HandleMessage(Message msg) { }

        public interface ICallback : IJavaObject, IDisposable
        {
            bool HandleMessage(Message msg);
        }
    }

    public sealed class Message : Java.Lang.Object
    {
        public int What { get; set; }
        public int Arg1 { get; set; }
        public int Arg2 { get; set; }
        public Java.Lang.Object Obj { get; set; }
        public Handler Target { get; set; }
        public Bundle Data { get; set; } = new Bundle();
        public static Message Obtain() => new Message();
        public static Message Obtain(Handler h, int what) => new Message { Target = h, What = what };
        public void SendToTarget() => Target.SendMessage(this);
    }

    /// <summary>A thread running its own looper.</summary>
    public class HandlerThread : Java.Lang.Object
    {
        readonly ManualResetEventSlim _ready = new ManualResetEventSlim();
        Looper _looper;
        System.Threading.Thread _thread;

        public HandlerThread(string name) { Name = name; }
        public HandlerThread(string name, int priority) : this(name) { }

        public string Name { get; }
        public bool IsAlive => _thread?.IsAlive == true;
        public Looper Looper { get { _ready.Wait(); return _looper; } }

        public virtual void Start()
        {
            _thread = new System.Threading.Thread(() =>
            {
                Looper.Prepare();
                _looper = Looper.MyLooper();
                _ready.Set();
                OnLooperPrepared();
                Looper.Loop();
            }) { IsBackground = true, Name = Name };
            _thread.Start();
        }

        protected virtual void OnLooperPrepared() { }
        public bool Quit() { Looper.Quit(); return true; }
        public bool QuitSafely() => Quit();
    }

    public static class SystemClock
    {
        /// <summary>
        /// Uptime, elapsed realtime and thread time all read this one stopwatch, which starts when
        /// the class is first used. Android's uptime excludes deep sleep, and its thread time is
        /// the thread's CPU time.
        /// </summary>
        static readonly System.Diagnostics.Stopwatch Clock = System.Diagnostics.Stopwatch.StartNew();
        public static long UptimeMillis() => Clock.ElapsedMilliseconds;
        public static long ElapsedRealtime() => Clock.ElapsedMilliseconds;
        public static long CurrentThreadTimeMillis() => Clock.ElapsedMilliseconds;
        public static void Sleep(long ms) => System.Threading.Thread.Sleep((int)ms);
    }
}
