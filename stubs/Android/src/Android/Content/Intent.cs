// Stands in for Android.Content Intent, IntentFilter, ComponentName, BroadcastReceiver, ClipData and ActivityNotFoundException (Mono.Android): intents keep action, data, type, flags, categories and extras.
using Android.OS;
using Android.Runtime;

namespace Android.Content
{
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 0x1, GrantWriteUriPermission = 0x2, ExcludeFromRecents = 0x800000, NoHistory = 0x40000000, SingleTop = 0x20000000,
        NewTask = 0x10000000, MultipleTask = 0x8000000, ClearTop = 0x4000000, ForwardResult = 0x2000000, PreviousIsTop = 0x1000000,
        BroughtToFront = 0x400000, ResetTaskIfNeeded = 0x200000, NoAnimation = 0x10000, ClearTask = 0x8000, ReorderToFront = 0x20000,
        ReceiverRegisteredOnly = 0x40000000, ReceiverExported = 0x2, ReceiverNotExported = 0x4,
    }

    public class Intent : Java.Lang.Object, IParcelable
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string ActionEdit = "android.intent.action.EDIT";
        public const string ActionPick = "android.intent.action.PICK";
        public const string ActionGetContent = "android.intent.action.GET_CONTENT";
        public const string ActionOpenDocument = "android.intent.action.OPEN_DOCUMENT";
        public const string ActionSend = "android.intent.action.SEND";
        public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
        public const string ActionSendto = "android.intent.action.SENDTO";
        public const string ActionDial = "android.intent.action.DIAL";
        public const string ActionCall = "android.intent.action.CALL";
        public const string ActionChooser = "android.intent.action.CHOOSER";
        public const string ActionBootCompleted = "android.intent.action.BOOT_COMPLETED";
        public const string ActionBatteryChanged = "android.intent.action.BATTERY_CHANGED";
        public const string ActionInsert = "android.intent.action.INSERT";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";
        public const string CategoryLauncher = "android.intent.category.LAUNCHER";
        public const string CategoryHome = "android.intent.category.HOME";
        public const string CategoryOpenable = "android.intent.category.OPENABLE";
        public const string ExtraStream = "android.intent.extra.STREAM";
        public const string ExtraText = "android.intent.extra.TEXT";
        public const string ExtraSubject = "android.intent.extra.SUBJECT";
        public const string ExtraEmail = "android.intent.extra.EMAIL";
        public const string ExtraCc = "android.intent.extra.CC";
        public const string ExtraBcc = "android.intent.extra.BCC";
        public const string ExtraTitle = "android.intent.extra.TITLE";
        public const string ExtraIntent = "android.intent.extra.INTENT";
        public const string ExtraMimeTypes = "android.intent.extra.MIME_TYPES";
        public const string ExtraAllowMultiple = "android.intent.extra.ALLOW_MULTIPLE";
        public const string ExtraLocalOnly = "android.intent.extra.LOCAL_ONLY";

        Bundle _extras;
        readonly HashSet<string> _categories = new HashSet<string>();

        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Android.Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); }
        public Intent(Context packageContext, Java.Lang.Class cls) { Component = new ComponentName(packageContext?.PackageName, cls?.Name); }
        public Intent(string action, Android.Net.Uri uri, Context packageContext, Type type) : this(packageContext, type) { Action = action; Data = uri; }
        /// <summary>
        /// Unlike Android's copy constructor, this one does not copy Package, so a copied intent
        /// has a null Package even when the source had one set.
        /// </summary>
        public Intent(Intent o)
        {
            Action = o.Action; Data = o.Data; Type = o.Type; Flags = o.Flags; Component = o.Component; ClipData = o.ClipData;
            _categories.UnionWith(o._categories);
            if (o._extras != null)
                _extras = new Bundle(o._extras);
        }
        protected Intent(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; set; }
        public string Type { get; set; }
        public ActivityFlags Flags { get; set; }
        public ComponentName Component { get; set; }
        public ClipData ClipData { get; set; }
        public string Package { get; set; }
        public ICollection<string> Categories => _categories;
        public Bundle Extras => _extras;
        public string DataString => Data?.ToString();

        /// <summary>The managed type named by the component (for hosts launching activities and services).</summary>
        public Type ComponentType => Component?.ManagedType;

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetData(Android.Net.Uri data) { Data = data; Type = null; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetDataAndType(Android.Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { _categories.Add(category); return this; }
        public bool HasCategory(string category) => _categories.Contains(category);
        public Intent SetPackage(string packageName) { Package = packageName; return this; }
        public Intent SetComponent(ComponentName component) { Component = component; return this; }
        public Intent SetClass(Context packageContext, Type type) { Component = new ComponentName(packageContext, type); return this; }
        public Intent SetClass(Context packageContext, Java.Lang.Class cls) { Component = new ComponentName(packageContext?.PackageName, cls?.Name); return this; }
        public Intent SetClassName(string packageName, string className) { Component = new ComponentName(packageName, className); return this; }
        public Intent SetClassName(Context packageContext, string className) { Component = new ComponentName(packageContext?.PackageName, className); return this; }

        Bundle E => _extras ??= new Bundle();
        Intent Put(string name, object value) { E.Put(name, value); return this; }

        public Intent PutExtra(string name, string value) => Put(name, value);
        public Intent PutExtra(string name, string[] value) => Put(name, value);
        public Intent PutExtra(string name, bool value) => Put(name, value);
        public Intent PutExtra(string name, int value) => Put(name, value);
        public Intent PutExtra(string name, long value) => Put(name, value);
        public Intent PutExtra(string name, float value) => Put(name, value);
        public Intent PutExtra(string name, double value) => Put(name, value);
        public Intent PutExtra(string name, int[] value) => Put(name, value);
        public Intent PutExtra(string name, byte[] value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable value) => Put(name, value);
        public Intent PutExtra(string name, IParcelable[] value) => Put(name, value);
        public Intent PutExtra(string name, Bundle value) => Put(name, value);
        public Intent PutExtra(string name, Java.IO.ISerializable value) => Put(name, value);
        public Intent PutExtra(string name, Java.Lang.ICharSequence value) => Put(name, value?.ToString());
        public Intent PutExtras(Bundle extras) { E.PutAll(extras); return this; }
        public Intent PutStringArrayListExtra(string name, IList<string> value) => Put(name, value?.ToList());
        public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value) => Put(name, value?.ToList());
        public void RemoveExtra(string name) => _extras?.Remove(name);

        public bool HasExtra(string name) => _extras?.ContainsKey(name) == true;
        public string GetStringExtra(string name) => _extras?.GetString(name);
        public string[] GetStringArrayExtra(string name) => _extras?.Raw(name) as string[];
        public IList<string> GetStringArrayListExtra(string name) => _extras?.Raw(name) as IList<string>;
        public bool GetBooleanExtra(string name, bool defaultValue) => _extras?.GetBoolean(name, defaultValue) ?? defaultValue;
        public int GetIntExtra(string name, int defaultValue) => _extras?.GetInt(name, defaultValue) ?? defaultValue;
        public long GetLongExtra(string name, long defaultValue) => _extras?.GetLong(name, defaultValue) ?? defaultValue;
        public double GetDoubleExtra(string name, double defaultValue) => _extras?.GetDouble(name, defaultValue) ?? defaultValue;
        public float GetFloatExtra(string name, float defaultValue) => _extras?.Raw(name) is float f ? f : defaultValue;
        public Java.Lang.Object GetParcelableExtra(string name) => _extras?.GetParcelable(name);
        /// <summary>
        /// The clazz argument is ignored here, so any stored value comes back whatever its class;
        /// on Android this overload gives null when the value is not of that class.
        /// </summary>
        public Java.Lang.Object GetParcelableExtra(string name, Java.Lang.Class clazz) => _extras?.GetParcelable(name);
        public IList<IParcelable> GetParcelableArrayListExtra(string name) => _extras?.Raw(name) as IList<IParcelable>;
        public Bundle GetBundleExtra(string name) => _extras?.GetBundle(name);
        public Java.IO.ISerializable GetSerializableExtra(string name) => _extras?.Raw(name) as Java.IO.ISerializable;

        public static Intent CreateChooser(Intent target, string title)
        {
            // On Android, CreateChooser also carries the target's ClipData and URI grant flags
            // over to the chooser and leaves out the title when it is null; this stub stores only
            // the target and the title, including a null title.
            var chooser = new Intent(ActionChooser);
            chooser.Put(ExtraIntent, target);
            chooser.Put(ExtraTitle, title);
            return chooser;
        }

        public static Intent CreateChooser(Intent target, Java.Lang.ICharSequence title) => CreateChooser(target, title?.ToString());

        public override string ToString() => $"Intent {{ act={Action} dat={Data} typ={Type} cmp={Component?.ClassName} }}";
    }

    public class ComponentName : Java.Lang.Object
    {
        public ComponentName(string pkg, string cls) { PackageName = pkg; ClassName = cls; }
        public ComponentName(Context pkg, string cls) : this(pkg?.PackageName, cls) { }
        public ComponentName(Context pkg, Type cls) : this(pkg?.PackageName, cls.FullName) { ManagedType = cls; }
        public ComponentName(Context pkg, Java.Lang.Class cls) : this(pkg?.PackageName, cls?.Name) { }

        public string PackageName { get; }
        public string ClassName { get; }
        /// <summary>
        /// This stub always drops everything up to the last dot, whereas Android removes only a
        /// leading package-name prefix and otherwise returns the full class name.
        /// </summary>
        public string ShortClassName => ClassName?.Substring(ClassName.LastIndexOf('.') + 1);
        internal Type ManagedType { get; }
        public string FlattenToString() => PackageName + "/" + ClassName;
    }

    public class IntentFilter : Java.Lang.Object
    {
        readonly List<string> _actions = new List<string>();
        readonly List<string> _categories = new List<string>();

        public IntentFilter() { }
        public IntentFilter(string action) { AddAction(action); }

        public int Priority { get; set; }
        public void AddAction(string action) => _actions.Add(action);
        public void AddCategory(string category) => _categories.Add(category);
        public bool HasAction(string action) => _actions.Contains(action);
        public int CountActions() => _actions.Count;
        /// <summary>
        /// This stub ignores categories and treats a filter with no actions as matching every
        /// intent; on Android, a filter with no actions matches no intent.
        /// </summary>
        public bool Matches(Intent intent) => _actions.Count == 0 || _actions.Contains(intent.Action);
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        protected BroadcastReceiver(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public abstract void OnReceive(Context context, Intent intent);

        public int ResultCode { get; set; }
        public string ResultData { get; set; }
        public Bundle ResultExtras { get; set; }
        /// <summary>
        /// Fixed at false in this stub, so every broadcast is treated as non-ordered;
        /// AbortBroadcast, GoAsync and PendingResult.Finish below do nothing beyond that.
        /// </summary>
        public bool IsOrderedBroadcast => false;

        /// <summary>Keeps the result; as on Android, a non-ordered broadcast carries it back to no one.</summary>
        public void SetResult(Android.App.Result code, string data, Bundle extras)
        {
            ResultCode = (int)code;
            ResultData = data;
            ResultExtras = extras;
        }
        public PendingResult GoAsync() => new PendingResult();
        public void AbortBroadcast() { }

        public class PendingResult : Java.Lang.Object
        {
            public void Finish() { }
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class BroadcastReceiverAttribute : Attribute
    {
        public bool Enabled { get; set; }
        public bool Exported { get; set; }
        public string Label { get; set; }
        public string Name { get; set; }
        public string Permission { get; set; }
        public string Process { get; set; }
        public bool DirectBootAware { get; set; }
    }

    public class ClipData : Java.Lang.Object
    {
        readonly List<Item> _items = new List<Item>();

        /// <summary>
        /// The mimeTypes argument is dropped here, so Description carries only the label; Android
        /// keeps the MIME types in the ClipDescription.
        /// </summary>
        public ClipData(string label, string[] mimeTypes, Item item) { Label = label; _items.Add(item); }

        public string Label { get; }
        public int ItemCount => _items.Count;
        public Item GetItemAt(int index) => _items[index];
        public void AddItem(Item item) => _items.Add(item);
        public ClipDescription Description => new ClipDescription(Label);

        public static ClipData NewPlainText(string label, string text) => new ClipData(label, new[] { "text/plain" }, new Item(text));
        /// <summary>
        /// The resolver is not used here, so the item always gets text/uri-list; Android queries
        /// the resolver for the content's MIME types.
        /// </summary>
        public static ClipData NewUri(ContentResolver resolver, string label, Android.Net.Uri uri) => new ClipData(label, new[] { "text/uri-list" }, new Item(uri));
        public static ClipData NewRawUri(string label, Android.Net.Uri uri) => new ClipData(label, new[] { "text/uri-list" }, new Item(uri));

        public class Item : Java.Lang.Object
        {
            public Item(string text) { Text = text; }
            public Item(Android.Net.Uri uri) { Uri = uri; }
            public Item(Intent intent) { Intent = intent; }

            public string Text { get; }
            public Android.Net.Uri Uri { get; }
            public Intent Intent { get; }
            /// <summary>
            /// The context is ignored here, and an item holding only an Intent gives null; Android
            /// reads text through a content URI and returns "" or the intent's URI string for such
            /// items.
            /// </summary>
            public string CoerceToText(Context context) => Text ?? Uri?.ToString();
        }
    }

    public class ClipDescription : Java.Lang.Object
    {
        public ClipDescription(string label) { Label = label; }
        public string Label { get; }
    }

    public class ClipboardManager : Java.Lang.Object
    {
        public ClipData PrimaryClip { get; set; }
        public bool HasPrimaryClip => PrimaryClip != null;
        public string Text { get => PrimaryClip?.GetItemAt(0).Text; set => PrimaryClip = ClipData.NewPlainText(null, value); }
    }

    /// <summary>Thrown by StartActivity when no activity handles the intent (a host's ActivityStarting may throw it).</summary>
    public class ActivityNotFoundException : Java.Lang.RuntimeException
    {
        public ActivityNotFoundException() { }
        public ActivityNotFoundException(string message) : base(message) { }
    }
}
