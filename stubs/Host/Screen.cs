// Part of the host (the device's part): reads what is on the screen (the top activity's MAUI page or view tree, the
// dialogs over it) as numbered lines, and plays a user's tap or typing on one of them.
using System.Collections;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using Android.App;
using AndroidX.RecyclerView.Widget;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Internals;
using AView = Android.Views.View;
using ViewGroup = Android.Views.ViewGroup;
using ViewStates = Android.Views.ViewStates;
using AdapterView = Android.Widget.AdapterView;
using AbsListView = Android.Widget.AbsListView;
using AButton = Android.Widget.Button;
using ASwitch = Android.Widget.Switch;
using ARadioButton = Android.Widget.RadioButton;
using AListView = Android.Widget.ListView;
using CompoundButton = Android.Widget.CompoundButton;
using EditText = Android.Widget.EditText;
using ImageView = Android.Widget.ImageView;
using TextView = Android.Widget.TextView;
using MButton = Microsoft.Maui.Controls.Button;
using MPage = Microsoft.Maui.Controls.Page;
using MSwitch = Microsoft.Maui.Controls.Switch;
using MListView = Microsoft.Maui.Controls.ListView;

namespace Host
{
    /// <summary>One line of the screen: a text, field, button, list row ... that a command can name by index, id or text.</summary>
    public sealed class ScreenItem
    {
        public int Index { get; internal set; }
        public int Depth { get; internal set; }
        public string Kind { get; internal set; }
        public string Id { get; internal set; }
        public string Text { get; internal set; }
        public string Value { get; internal set; }
        public string Hint { get; internal set; }
        public bool Enabled { get; internal set; } = true;
        public bool Editable { get; internal set; }
        public object Target { get; internal set; }

        public override string ToString()
        {
            var s = new StringBuilder().Append(' ', Depth * 2).Append('[').Append(Index).Append("] ").Append(Kind);
            if (!string.IsNullOrEmpty(Id))
                s.Append(" #").Append(Id);
            if (!string.IsNullOrEmpty(Text))
                s.Append(" \"").Append(Text.Replace("\n", "\\n")).Append('"');
            if (Value != null)
                s.Append(" = \"").Append(Value.Replace("\n", "\\n")).Append('"');
            if (!string.IsNullOrEmpty(Hint))
                s.Append(" (hint: ").Append(Hint).Append(')');
            if (!Enabled)
                s.Append(" (disabled)");
            return s.ToString();
        }
    }

    /// <summary>A row of a MAUI list (ListView / CollectionView) made from its item template.</summary>
    sealed class ListRow
    {
        public Element Owner;
        public object Item;
        public int Group;
        public int Index;
        public Cell Cell;
        public Element View;
    }

    /// <summary>An AndroidX AlertDialog button (that dialog keeps its buttons as handlers, not views).</summary>
    sealed record DialogButton(AndroidX.AppCompat.App.AlertDialog Dialog, int Which);

    /// <summary>A text a custom view drew on its canvas, where it drew it (a tap there touches the view).</summary>
    sealed record DrawnAt(AView View, float X, float Y);

    /// <summary>A tab of a MAUI TabbedPage.</summary>
    sealed record TabOf(TabbedPage Tabs, MPage Page);

    sealed class ScreenReader
    {
        readonly List<ScreenItem> _items = new List<ScreenItem>();
        readonly Dictionary<object, string> _names = new Dictionary<object, string>();
        static readonly ConditionalWeakTable<Element, List<ListRow>> Rows = new ConditionalWeakTable<Element, List<ListRow>>();
        static readonly ConditionalWeakTable<Element, ListRow> RowOf = new ConditionalWeakTable<Element, ListRow>();

        public IReadOnlyList<ScreenItem> Items => _items;
        public string Title { get; private set; }

        /// <summary>The page the activity's MAUI window shows: the top modal, else the main page, down through
        /// navigation, flyout and tab pages.</summary>
        public static MPage CurrentPage(Activity activity, out FlyoutPage openFlyout) => CurrentPage(activity, out openFlyout, out _);

        internal static MPage CurrentPage(Activity activity, out FlyoutPage openFlyout, out TabbedPage tabs)
        {
            openFlyout = null;
            tabs = null;
            var page = ((activity as Microsoft.Maui.MauiAppCompatActivity)?.MauiWindow as Microsoft.Maui.Controls.Window)?.Page;
            if (page == null)
                return null;
            page = page.Navigation.ModalStack.LastOrDefault() ?? page;
            while (true)
            {
                switch (page)
                {
                    case NavigationPage n when n.CurrentPage != null: page = n.CurrentPage; continue;
                    case FlyoutPage f when f.Detail != null: if (f.IsPresented) openFlyout = f; page = f.Detail; continue;
                    case TabbedPage t when t.CurrentPage != null: tabs = t; page = t.CurrentPage; continue;
                    case Shell s when s.CurrentPage != null: page = s.CurrentPage; continue;
                }
                return page;
            }
        }

        /// <summary>The native (Android) view a page hosts (the program's NativeContentPage), if any.</summary>
        public static AView NativeViewOf(MPage page) => page?.GetType().GetProperty("NativeView")?.GetValue(page) as AView;

        public void Read(Activity activity)
        {
            _items.Clear();
            _names.Clear();
            if (activity == null || activity.State == ActivityState.Stopped)
            {
                // The app is in the background: the home screen shows its launcher icon, which opens it again.
                Title = "home screen";
                if (activity != null)
                    Add(new ScreenItem { Kind = "app", Text = Microsoft.Maui.ApplicationModel.AppInfo.Current.Name, Target = activity }, 0);
                AddNotifications();
                return;
            }
            var page = CurrentPage(activity, out var flyout, out var tabs);
            Title = activity.GetType().Name + (page == null ? "" : " | " + page.GetType().Name + (string.IsNullOrEmpty(page.Title) ? "" : ": " + page.Title));
            if (page == null)
            {
                WalkAndroid(activity.Window.DecorView, 0);
            }
            else
            {
                if (flyout != null)
                {
                    Add(new ScreenItem { Kind = "menu" }, 0);
                    WalkMaui(flyout.Flyout, 1);
                }
                // The tab bar: tapping a tab shows its page.
                foreach (var tab in tabs?.Children ?? Enumerable.Empty<MPage>())
                    Add(new ScreenItem { Kind = tab == tabs.CurrentPage ? "tab (shown)" : "tab", Text = tab.Title, Target = new TabOf(tabs, tab) }, 0);
                foreach (var tool in page.ToolbarItems)
                    Add(new ScreenItem { Kind = "toolbar", Text = tool.Text, Enabled = tool.IsEnabled, Target = tool }, 0);
                if (NativeViewOf(page) is AView native)
                    WalkAndroid(native, 0);
                WalkMaui(page, 0);
            }
            foreach (var dialog in Dialog.Showing.ToList())
            {
                Add(new ScreenItem { Kind = "dialog", Text = dialog.Title }, 0);
                if (dialog is AndroidX.AppCompat.App.AlertDialog x)
                {
                    if (!string.IsNullOrEmpty(x.Message))
                        Add(new ScreenItem { Kind = "text", Text = x.Message }, 1);
                    if (x.View != null)
                        WalkAndroid(x.View, 1);
                    foreach (var b in x.Buttons.OrderBy(b => b.Key))
                        Add(new ScreenItem { Kind = "button", Text = b.Value.Text, Target = new DialogButton(x, b.Key) }, 1);
                }
                else
                {
                    WalkAndroid(dialog.Window.DecorView, 1);
                }
            }
            AddNotifications();
        }

        static NotificationManager Notifications => (NotificationManager)Android.App.Application.Context.GetSystemService(Android.Content.Context.NotificationService);

        /// <summary>The notification shade, pulled down: each posted notification's title and text.</summary>
        void AddNotifications()
        {
            foreach (var posted in Notifications.ActiveNotifications)
                Add(new ScreenItem { Kind = "notification", Text = posted.Notification.ContentTitle, Value = posted.Notification.ContentText, Target = posted }, 0);
        }

        public string Format()
        {
            var s = new StringBuilder("== ").Append(Title).Append(" ==\n");
            foreach (var item in _items)
                s.Append(item).Append('\n');
            return s.ToString();
        }

        void Add(ScreenItem item, int depth)
        {
            item.Depth = depth;
            item.Index = _items.Count + 1;
            _items.Add(item);
        }

        // ---- Android views

        static string IdName(AView v) => v.Id > 0 ? Android.Content.Res.ResourceTable.NameOf(v.Id)?.Name : null;

        void WalkAndroid(AView v, int depth)
        {
            if (v == null || v.Visibility != ViewStates.Visible)
                return;
            if (Describe(v) is ScreenItem item)
            {
                Add(item, depth);
                depth++;
            }
            if (v is Android.Webkit.WebView web)
                AddPage(web.Url, web.LoadedData, depth);
            // A view that draws itself shows what it drew, where that is across the screen (not scrolled aside).
            if (v.GetType().GetMethod("OnDraw", BindingFlags.Instance | BindingFlags.NonPublic)?.DeclaringType.Assembly != typeof(AView).Assembly && v.Width > 0)
            {
                var canvas = new Android.Graphics.Canvas();
                v.Draw(canvas);
                var at = new int[2];
                v.GetLocationInWindow(at);
                foreach (var (text, x, y) in canvas.DrawnText.Where(d => !string.IsNullOrWhiteSpace(d.Text) && d.X + at[0] >= 0 && d.X + at[0] < v.Resources.DisplayMetrics.WidthPixels))
                    Add(new ScreenItem { Kind = "drawn", Text = text, Target = new DrawnAt(v, x + 1, y - 1) }, depth);
            }
            if (v is ViewGroup g)
                for (var i = 0; i < g.ChildCount; i++)
                    WalkAndroid(g.GetChildAt(i), depth);
        }

        static ScreenItem Describe(AView v)
        {
            var clickable = v.Clickable || v.HasOnClickListeners;
            var item = new ScreenItem { Id = IdName(v), Enabled = v.Enabled, Target = v };
            switch (v)
            {
                case Android.Widget.DatePicker dp:
                    item.Kind = "date";
                    item.Editable = true;
                    item.Value = dp.DateTime.ToString("yyyy-MM-dd");
                    return item;
                case Android.Widget.TimePicker tp:
                    item.Kind = "time";
                    item.Editable = true;
                    item.Value = $"{tp.Hour:00}:{tp.Minute:00}";
                    return item;
                case Android.Webkit.WebView w:
                    item.Kind = "web";
                    item.Text = w.Url;
                    return item;
                case EditText e:
                    item.Kind = "field";
                    item.Editable = true;
                    item.Value = e.InputType.HasFlag(Android.Text.InputTypes.TextVariationPassword) ? new string('*', e.Text.Length) : e.Text;
                    item.Hint = e.Hint;
                    return item;
                case CompoundButton c:
                    item.Kind = (c is ASwitch ? "switch" : c is ARadioButton ? "radio" : "checkbox") + (c.Checked ? " [x]" : " [ ]");
                    item.Text = c.Text;
                    return item;
                case AButton b:
                    item.Kind = "button";
                    item.Text = b.Text;
                    return item;
                case TextView t when clickable || !string.IsNullOrEmpty(t.Text):
                    item.Kind = clickable ? "button" : "text";
                    item.Text = t.Text;
                    return item;
                case ImageView i when clickable:
                    item.Kind = "button";
                    item.Text = i.ContentDescription;
                    return item;
            }
            if (v.Parent is AdapterView || v.Parent is RecyclerView)
                item.Kind = "row";
            else if (clickable)
                item.Kind = "tappable";
            else
                return null;
            return item;
        }

        /// <summary>The text of a web page as a browser shows it: given HTML, or a text or HTML file that the URL names
        /// (a path, file:// or a content:// URI of the app's), one line each.</summary>
        void AddPage(string url, string html, int depth)
        {
            var text = html;
            // Remote (http) and data: URLs are not loaded here, so such a page lists only its URL.
            // A WebView would load the page and show it.
            if (text == null && url != null && !url.StartsWith("http", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("data:"))
            {
                try
                {
                    var uri = Android.Net.Uri.Parse(url);
                    var resolver = Android.App.Application.Context.ContentResolver;
                    var type = resolver.GetType(uri) ?? "";
                    if (type.StartsWith("text/"))
                    {
                        using var reader = new StreamReader(resolver.OpenInputStream(uri));
                        text = reader.ReadToEnd();
                        if (type != "text/html")
                            text = System.Net.WebUtility.HtmlEncode(text);
                    }
                }
                catch (Java.IO.FileNotFoundException)
                {
                }
            }
            if (text == null)
                return;
            text = System.Text.RegularExpressions.Regex.Replace(text, @"<(script|style)\b.*?</\1>", "", System.Text.RegularExpressions.RegexOptions.Singleline | System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            text = System.Text.RegularExpressions.Regex.Replace(text, @"<(br|/p|/div|/li|/tr|/h\d)\b[^>]*>", "\n", System.Text.RegularExpressions.RegexOptions.IgnoreCase);
            text = System.Net.WebUtility.HtmlDecode(System.Text.RegularExpressions.Regex.Replace(text, "<[^>]*>", ""));
            foreach (var line in text.Split('\n').Select(l => l.Trim()).Where(l => l.Length > 0))
                Add(new ScreenItem { Kind = "text", Text = line }, depth);
        }

        // ---- MAUI elements

        void LearnNames(Element e)
        {
            if (NameScope.GetNameScope(e) is NameScope scope
                && typeof(NameScope).GetField("_values", BindingFlags.Instance | BindingFlags.NonPublic)?.GetValue(scope) is IDictionary names)
                foreach (DictionaryEntry n in names)
                    _names.TryAdd(n.Key, (string)n.Value);
        }

        string NameOf(Element e) => _names.TryGetValue(e, out var n) ? n : !string.IsNullOrEmpty(e.AutomationId) ? e.AutomationId : e.StyleId;

        void WalkMaui(Element e, int depth)
        {
            if (e == null || (e is VisualElement ve && !ve.IsVisible))
                return;
            LearnNames(e);
            if (Describe(e) is ScreenItem item)
            {
                item.Id ??= NameOf(e);
                Add(item, depth);
                depth++;
            }
            // A tapped span of a label's text is a link of its own.
            foreach (var span in (e as Label)?.FormattedText?.Spans.Where(HasTap) ?? Enumerable.Empty<Span>())
                Add(new ScreenItem { Kind = "link", Text = span.Text, Target = span }, depth);
            switch (e)
            {
                case WebView w:
                    AddPage((w.Source as UrlWebViewSource)?.Url, (w.Source as HtmlWebViewSource)?.Html, depth);
                    return;
                case ItemsView<Cell> or ItemsView:
                    WalkMaui(HeaderOrFooter(e, true), depth);
                    foreach (var row in RowsOf(e))
                    {
                        Add(new ScreenItem { Kind = "row", Text = row.View == null ? (row.Cell as TextCell)?.Text : null, Value = row.View == null && row.Cell is TextCell d && !string.IsNullOrEmpty(d.Detail) ? d.Detail : null, Target = row }, depth);
                        WalkMaui(row.View, depth + 1);
                    }
                    WalkMaui(HeaderOrFooter(e, false), depth);
                    return;
                // A segmented control is its handler's radio group, as on a phone: its buttons are shown and tapped.
                case View v when v.GetType().Name.EndsWith("SegmentedControl") && v.Window?.Handler?.MauiContext is { } context:
                    WalkAndroid((AView)(v.Handler ?? Microsoft.Maui.Platform.ViewExtensions.ToHandler(v, context)).PlatformView, depth);
                    return;
                case TableView table:
                    foreach (var section in table.Root)
                    {
                        if (!string.IsNullOrEmpty(section.Title))
                            Add(new ScreenItem { Kind = "text", Text = section.Title }, depth);
                        foreach (var cell in section)
                            WalkCell(cell, depth);
                    }
                    return;
            }
            foreach (var child in ((Microsoft.Maui.IVisualTreeElement)e).GetVisualChildren().OfType<Element>())
                WalkMaui(child, depth);
        }

        void WalkCell(Cell cell, int depth)
        {
            switch (cell)
            {
                case ViewCell vc: WalkMaui(vc.View, depth); break;
                case SwitchCell sc: Add(new ScreenItem { Kind = "switch" + (sc.On ? " [x]" : " [ ]"), Text = sc.Text, Target = sc }, depth); break;
                case EntryCell ec: Add(new ScreenItem { Kind = "field", Text = ec.Label, Value = ec.Text, Hint = ec.Placeholder, Editable = true, Target = ec }, depth); break;
                case TextCell tc: Add(new ScreenItem { Kind = "row", Text = tc.Text, Value = string.IsNullOrEmpty(tc.Detail) ? null : tc.Detail, Target = cell }, depth); break;
            }
        }

        static ScreenItem Describe(Element e)
        {
            var item = new ScreenItem { Target = e, Enabled = (e as VisualElement)?.IsEnabled ?? true };
            switch (e)
            {
                case Label l:
                    item.Kind = "text";
                    item.Text = l.Text ?? (l.FormattedText == null ? null : string.Concat(l.FormattedText.Spans.Select(s => s.Text)));
                    return string.IsNullOrEmpty(item.Text) && !HasTap(e) ? null : item;
                case MButton b: item.Kind = "button"; item.Text = b.Text; return item;
                case ImageButton: item.Kind = "button"; return item;
                case Entry en:
                    item.Kind = "field";
                    item.Editable = true;
                    item.Value = en.IsPassword ? new string('*', en.Text?.Length ?? 0) : en.Text ?? "";
                    item.Hint = en.Placeholder;
                    return item;
                case SearchBar sb: item.Kind = "search"; item.Editable = true; item.Value = sb.Text ?? ""; item.Hint = sb.Placeholder; return item;
                case InputView iv: item.Kind = "field"; item.Editable = true; item.Value = iv.Text ?? ""; item.Hint = iv.Placeholder; return item;
                case Picker p: OpensItsList(p); item.Kind = "picker"; item.Editable = true; item.Value = p.SelectedIndex >= 0 && p.SelectedIndex < p.Items.Count ? p.Items[p.SelectedIndex] : ""; item.Hint = p.Title; return item;
                case DatePicker dp: item.Kind = "date"; item.Editable = true; item.Value = dp.Date?.ToString("yyyy-MM-dd"); return item;
                case TimePicker tp: item.Kind = "time"; item.Editable = true; item.Value = tp.Time?.ToString(@"hh\:mm"); return item;
                case MSwitch sw: item.Kind = "switch" + (sw.IsToggled ? " [x]" : " [ ]"); return item;
                case CheckBox cb: item.Kind = "checkbox" + (cb.IsChecked ? " [x]" : " [ ]"); return item;
                case RadioButton rb: item.Kind = "radio" + (rb.IsChecked ? " [x]" : " [ ]"); item.Text = rb.Content?.ToString(); return item;
                case ActivityIndicator ai when ai.IsRunning: item.Kind = "busy"; return item;
                case WebView w: item.Kind = "web"; item.Text = (w.Source as UrlWebViewSource)?.Url; return item;
            }
            if (!HasTap(e))
                return null;
            item.Kind = "tappable";
            return item;
        }

        static bool HasTap(Element e) => ((e as View)?.GestureRecognizers ?? (e as GestureElement)?.GestureRecognizers) is { } g && g.OfType<TapGestureRecognizer>().Any();

        /// <summary>A list's header or footer as the list shows it: its view, or its template's view made for its value
        /// (kept while the value stays the same).</summary>
        static Element HeaderOrFooter(Element list, bool header)
        {
            var (value, template) = list switch
            {
                MListView lv => header ? (lv.Header, lv.HeaderTemplate) : (lv.Footer, lv.FooterTemplate),
                StructuredItemsView s => header ? (s.Header, s.HeaderTemplate) : (s.Footer, s.FooterTemplate),
                _ => (null, null),
            };
            if (value is Element element && template == null)
            {
                if (element.Parent == null)
                    element.Parent = list;
                return element;
            }
            if (value == null || template == null)
                return null;
            var made = (header ? Headers : Footers).GetValue(list, _ => new StrongBox<(object, Element)>());
            if (made.Value.Item1 != value)
            {
                var view = (template is DataTemplateSelector selector ? selector.SelectTemplate(value, list) : template).CreateContent() as Element;
                if (view != null)
                {
                    view.BindingContext = value;
                    view.Parent = list;
                }
                made.Value = (value, view);
            }
            return made.Value.Item2;
        }

        static readonly ConditionalWeakTable<Element, StrongBox<(object, Element)>> Headers = new(), Footers = new();

        /// <summary>The rows of a list, made from its item template and kept while its items stay the same.</summary>
        static List<ListRow> RowsOf(Element list)
        {
            var (source, template, grouped) = list switch
            {
                MListView lv => (lv.ItemsSource, lv.ItemTemplate, lv.IsGroupingEnabled),
                GroupableItemsView g => (g.ItemsSource, g.ItemTemplate, g.IsGrouped),
                ItemsView iv => (iv.ItemsSource, iv.ItemTemplate, false),
                _ => (null, null, false),
            };
            var items = new List<(int Group, int Index, object Item)>();
            var groupIndex = 0;
            foreach (var entry in source ?? Array.Empty<object>())
            {
                if (grouped && entry is IEnumerable group && entry is not string)
                {
                    var i = 0;
                    foreach (var inner in group)
                        items.Add((groupIndex, i++, inner));
                    groupIndex++;
                }
                else
                {
                    items.Add((0, items.Count, entry));
                }
            }
            if (Rows.TryGetValue(list, out var rows) && rows.Select(r => r.Item).SequenceEqual(items.Select(i => i.Item)))
                return rows;
            // Every item gets a row and a view here, in view or scrolled off, whereas MAUI's lists
            // make views only for rows near the screen. Rows are reused only while the item
            // sequence stays equal; any change remakes them all.
            rows = new List<ListRow>();
            foreach (var (group, index, item) in items)
            {
                var chosen = template is DataTemplateSelector selector ? selector.SelectTemplate(item, list) : template;
                var content = chosen?.CreateContent();
                var row = new ListRow { Owner = list, Item = item, Group = group, Index = index };
                if (content is Cell cell)
                {
                    cell.BindingContext = item;
                    cell.Parent = list;
                    row.Cell = cell;
                    row.View = (cell as ViewCell)?.View;
                }
                else if (content is Element view)
                {
                    view.BindingContext = item;
                    view.Parent = list;
                    row.View = view;
                }
                row.Cell ??= new TextCell { Text = item?.ToString(), BindingContext = item };
                if (row.View != null)
                    RowOf.AddOrUpdate(row.View, row);
                rows.Add(row);
            }
            Rows.AddOrUpdate(list, rows);
            return rows;
        }

        // ---- acting on an item

        /// <summary>Plays a tap on the item (as a finger on it would: the tap goes to the nearest thing that takes taps).</summary>
        public static string Tap(ScreenItem item)
        {
            switch (item.Target)
            {
                case DialogButton b:
                    b.Dialog.PerformButtonClick(b.Which);
                    return null;
                case Activity:
                    ActivityThread.MoveTaskToFront();
                    return null;
                case StatusBarNotification posted:
                    // As the shade does: the content intent is sent, and an auto-cancel notification goes.
                    posted.Notification.ContentIntent?.Send();
                    if (posted.Notification.Flags.HasFlag(NotificationFlags.AutoCancel))
                        Notifications.Cancel(posted.Tag, posted.Id);
                    return null;
                case ListRow row:
                    return TapRow(row);
                case DrawnAt d:
                    Touch(d.View.DispatchTouchEvent, d.X, d.Y);
                    return null;
                case ToolbarItem tool:
                    ((IMenuItemController)tool).Activate();
                    return null;
                case TabOf tab:
                    // A finger on the tab bar's item: it is selected, or re-selected when its page is shown.
                    Microsoft.Maui.Controls.Platform.TabbedPageManager.TabBar(tab.Tabs).SelectedItemId = tab.Tabs.Children.IndexOf(tab.Page);
                    return null;
                case SwitchCell sc:
                    sc.On = !sc.On;
                    return null;
                case Cell cell:
                    typeof(Cell).GetMethod("OnTapped", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(cell, null);
                    return null;
                case AView v:
                    return TapAndroid(v);
                case Span span:
                    foreach (var tap in span.GestureRecognizers.OfType<TapGestureRecognizer>())
                        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(tap, new object[] { span.Parent?.Parent as View, null });
                    return null;
                case Element e:
                    return TapMaui(e);
            }
            return "nothing to tap";
        }

        /// <summary>A finger on the view, as on a phone: the touch goes down to the view and, from it up to the window, each
        /// view's own touch handling (its touch listener, then OnTouchEvent, where a clickable view clicks as the finger
        /// lifts) gets the finger going down until one takes it; that one gets it going up.</summary>
        static string TapAndroid(AView v)
        {
            float x = v.Width / 2f, y = v.Height / 2f;
            for (var at = v; at != null; at = at.Parent as AView)
            {
                if (!at.Enabled)
                    return "disabled";
                if (at.Parent is AbsListView list)
                {
                    var position = list.IndexOfChild(at) - ((list as AListView)?.HeaderViewsCount ?? 0);
                    list.PerformItemClick(at, position, list.Adapter?.GetItemId(position) ?? position);
                    return null;
                }
                if (Touch(e => at is ViewGroup ? GroupOwnTouch(at, e) : at.DispatchTouchEvent(e), x, y))
                    return null;
                x += at.GetX() - ((at.Parent as AView)?.ScrollX ?? 0);
                y += at.GetY() - ((at.Parent as AView)?.ScrollY ?? 0);
            }
            return "nothing there takes a tap";
        }

        /// <summary>A view group's own touch handling, which Android runs when none of its children takes the touch (the
        /// View's DispatchTouchEvent that the group's overrides).</summary>
        static readonly Func<AView, Android.Views.MotionEvent, bool> GroupOwnTouch = OwnTouchOfView();

        static Func<AView, Android.Views.MotionEvent, bool> OwnTouchOfView()
        {
            var own = new System.Reflection.Emit.DynamicMethod("OwnTouch", typeof(bool), new[] { typeof(AView), typeof(Android.Views.MotionEvent) }, typeof(AView), true);
            var il = own.GetILGenerator();
            il.Emit(System.Reflection.Emit.OpCodes.Ldarg_0);
            il.Emit(System.Reflection.Emit.OpCodes.Ldarg_1);
            il.Emit(System.Reflection.Emit.OpCodes.Call, typeof(AView).GetMethod(nameof(AView.DispatchTouchEvent)));
            il.Emit(System.Reflection.Emit.OpCodes.Ret);
            return own.CreateDelegate<Func<AView, Android.Views.MotionEvent, bool>>();
        }

        /// <summary>A finger going down at (x, y) and, when the handling takes it, up again.</summary>
        static bool Touch(Func<Android.Views.MotionEvent, bool> handle, float x, float y)
        {
            var down = Android.OS.SystemClock.UptimeMillis();
            if (!handle(Android.Views.MotionEvent.Obtain(down, down, Android.Views.MotionEventActions.Down, x, y, 0)))
                return false;
            handle(Android.Views.MotionEvent.Obtain(down, down + 100, Android.Views.MotionEventActions.Up, x, y, 0));
            return true;
        }

        static string TapMaui(Element e)
        {
            for (var x = e; x != null; x = x.Parent)
            {
                if (x is VisualElement ve && !ve.IsEnabled)
                    return "disabled";
                switch (x)
                {
                    case MButton or ImageButton:
                        ((Microsoft.Maui.IButton)x).Pressed();
                        ((Microsoft.Maui.IButton)x).Released();
                        ((Microsoft.Maui.IButton)x).Clicked();
                        return null;
                    case MSwitch sw: sw.IsToggled = !sw.IsToggled; return null;
                    case CheckBox cb: cb.IsChecked = !cb.IsChecked; return null;
                    // A templated radio button (one the app may give a tap of its own) takes the touch through its taps below.
                    case RadioButton rb when !HasTap(rb): rb.IsChecked = true; return null;
                    case InputView or Picker or DatePicker or TimePicker: ((VisualElement)x).Focus(); return null;
                }
                if (x is View v && v.GestureRecognizers.OfType<TapGestureRecognizer>().Where(t => t.NumberOfTapsRequired <= 1).ToList() is { Count: > 0 } taps)
                {
                    foreach (var tap in taps)
                        typeof(TapGestureRecognizer).GetMethod("SendTapped", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).Invoke(tap, new object[] { v, null });
                    return null;
                }
                if (RowOf.TryGetValue(x, out var row))
                    return TapRow(row);
                if (x is ItemsView or MListView or Page)
                    break;
            }
            return "nothing there takes a tap";
        }

        static readonly ConditionalWeakTable<Picker, object> ListPickers = new ConditionalWeakTable<Picker, object>();

        /// <summary>Plays Android's picker handler for a picker on screen: taking focus (a tap on it, or the app's
        /// Focus()) opens its items in a list dialog, where a tap picks one and Cancel leaves the choice as it was.</summary>
        static void OpensItsList(Picker p)
        {
            if (!ListPickers.TryAdd(p, null))
                return;
#pragma warning disable CS0618 // without a platform handler, Focus() asks through this event
            p.FocusChangeRequested += (s, e) =>
            {
                if (!e.Focus || !p.IsEnabled)
                    return;
                var context = (Android.Content.Context)Microsoft.Maui.ApplicationModel.Platform.CurrentActivity ?? Android.App.Application.Context;
                var dialog = new Android.App.AlertDialog.Builder(context)
                    .SetTitle(p.Title)
                    .SetItems(p.Items.ToArray(), (d, a) => p.SelectedIndex = a.Which)
                    .SetNegativeButton("Cancel", (d, a) => { })
                    .Create();
                dialog.DismissEvent += (d, a) => ((Microsoft.Maui.IView)p).IsFocused = false;
                ((Microsoft.Maui.IView)p).IsFocused = true;
                dialog.Show();
                e.Result = true;
            };
#pragma warning restore CS0618
        }

        static string TapRow(ListRow row)
        {
            if (HasTap(row.View))
                return TapMaui(row.View);
            switch (row.Owner)
            {
                case MListView lv when lv.IsGroupingEnabled: lv.NotifyRowTapped(row.Group, row.Index, row.Cell); return null;
                case MListView lv: lv.NotifyRowTapped(row.Index, row.Cell); return null;
                case SelectableItemsView s when s.SelectionMode != SelectionMode.None:
                    // A tap only adds here, so a second tap adds the item again. A CollectionView
                    // in Multiple mode instead removes an already selected item when it is tapped.
                    if (s.SelectionMode == SelectionMode.Multiple)
                        s.SelectedItems.Add(row.Item);
                    else
                        s.SelectedItem = row.Item;
                    return null;
            }
            return "the list takes no taps";
        }

        /// <summary>Plays typing into a field as a user does: the field takes focus, its text becomes the given text, and
        /// focus moves on (a picker picks the item of that text, a date or time picker its value).</summary>
        public static string Type(ScreenItem item, string text)
        {
            switch (item.Target)
            {
                case EditText e:
                    e.RequestFocus();
                    e.SelectAll();
                    e.Type(text);
                    e.ClearFocus();
                    return null;
                case InputView iv:
                    ((Microsoft.Maui.IView)iv).IsFocused = true;
                    // The whole text is set in one step, so TextChanged fires once with the full
                    // text rather than once per key as on a keyboard.
                    iv.Text = text;
                    ((Microsoft.Maui.IView)iv).IsFocused = false;
                    return null;
                case Android.Widget.DatePicker adp:
                    var date = DateTime.Parse(text);
                    adp.UpdateDate(date.Year, date.Month - 1, date.Day);
                    return null;
                case Android.Widget.TimePicker atp:
                    var time = TimeSpan.Parse(text);
                    atp.Hour = time.Hours;
                    atp.Minute = time.Minutes;
                    return null;
                case EntryCell ec: ec.Text = text; return null;
                case Picker p:
                    var index = p.Items.IndexOf(p.Items.FirstOrDefault(i => string.Equals(i, text, StringComparison.OrdinalIgnoreCase)));
                    if (index < 0)
                        return "no such choice; choices: " + string.Join(", ", p.Items);
                    p.SelectedIndex = index;
                    return null;
                case DatePicker dp: dp.Date = DateTime.Parse(text); return null;
                case TimePicker tp: tp.Time = TimeSpan.Parse(text); return null;
            }
            return "not a field";
        }
    }
}
