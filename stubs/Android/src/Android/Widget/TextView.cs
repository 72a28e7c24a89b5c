// Stands in for Android.Widget TextView, EditText and Button (Mono.Android): keeps its text, hint, colours, size, typeface, gravity, input type, IME options and compound drawables; raises TextChanged, AfterTextChanged and EditorAction as the text or IME action changes.
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Text;
using Android.Text.Method;
using Android.Util;
using Android.Views;
using Android.Views.InputMethods;
using Color = Android.Graphics.Color;
using Layout = Android.Text.Layout;
using TextChangedEventArgs = Android.Text.TextChangedEventArgs;
using View = Android.Views.View;

namespace Android.Widget
{
    public class TextView : View
    {
        Java.Lang.ICharSequence _text = new Java.Lang.String("");
        ColorStateList _textColors = ColorStateList.ValueOf(Color.Black);
        readonly List<ITextWatcher> _watchers = new List<ITextWatcher>();
        readonly Drawable[] _compound = new Drawable[4];
        IOnEditorActionListener _editorActionListener;
        /// <summary>
        /// The default size is fixed at 14 scaled by 2.625 whatever the display metrics, while
        /// Android takes it from the theme's text appearance.
        /// </summary>
        float _textSize = 14 * 2.625f;
        int _maxLines = int.MaxValue;

        public TextView(Context context) : base(context) { }
        public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { }
        public TextView(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { }
        protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        protected internal override void ApplyAttributes(XmlAttributes attrs)
        {
            base.ApplyAttributes(attrs);
            if (attrs.Get("text") is string text)
                _text = new Java.Lang.String(attrs.ResolveString(text));
            if (attrs.Get("hint") is string hint)
                Hint = attrs.ResolveString(hint);
            if (attrs.Color(attrs.Get("textColor")) is Color c)
                _textColors = ColorStateList.ValueOf(c);
            if (attrs.Color(attrs.Get("textColorHint")) is Color hc)
                HintTextColors = ColorStateList.ValueOf(hc);
            if (attrs.Get("textSize") is string size)
                _textSize = attrs.TextSize(size);
            if (attrs.Get("gravity") is string gravity)
                Gravity = attrs.Gravity(gravity);
            if (attrs.Get("maxLines") is string maxLines)
                _maxLines = int.Parse(maxLines);
            if (attrs.Get("lines") is string lines)
                _maxLines = int.Parse(lines);
            if (attrs.Get("singleLine") == "true")
                _maxLines = 1;
            if (attrs.Get("textStyle") is string style)
                Typeface = Typeface.Create(Typeface, style.Contains("bold") && style.Contains("italic") ? TypefaceStyle.BoldItalic : style.Contains("bold") ? TypefaceStyle.Bold : style.Contains("italic") ? TypefaceStyle.Italic : TypefaceStyle.Normal);
            if (attrs.Get("inputType") is string inputType)
                InputType = ParseInputType(inputType);
            if (attrs.Get("imeOptions") is string ime)
                ImeOptions = ime switch { "actionDone" => ImeAction.Done, "actionNext" => ImeAction.Next, "actionSearch" => ImeAction.Search, "actionSend" => ImeAction.Send, "actionGo" => ImeAction.Go, _ => ImeAction.Unspecified };
            if ((attrs.Get("drawableLeft") ?? attrs.Get("drawableStart")) is string dl)
                _compound[0] = attrs.Drawable(dl);
            if ((attrs.Get("drawableRight") ?? attrs.Get("drawableEnd")) is string dr)
                _compound[2] = attrs.Drawable(dr);
        }

        static InputTypes ParseInputType(string value)
        {
            var t = InputTypes.Null;
            foreach (var part in value.Split('|'))
            {
                t |= part switch
                {
                    "text" => InputTypes.ClassText,
                    "number" => InputTypes.ClassNumber,
                    "numberDecimal" => InputTypes.ClassNumber | InputTypes.NumberFlagDecimal,
                    "numberSigned" => InputTypes.ClassNumber | InputTypes.NumberFlagSigned,
                    "phone" => InputTypes.ClassPhone,
                    "textEmailAddress" => InputTypes.ClassText | InputTypes.TextVariationEmailAddress,
                    "textPassword" => InputTypes.ClassText | InputTypes.TextVariationPassword,
                    "textMultiLine" => InputTypes.ClassText | InputTypes.TextFlagMultiLine,
                    "textCapSentences" => InputTypes.ClassText | InputTypes.TextFlagCapSentences,
                    "textCapWords" => InputTypes.ClassText | InputTypes.TextFlagCapWords,
                    "textUri" => InputTypes.ClassText | InputTypes.TextVariationUri,
                    "textPersonName" => InputTypes.ClassText | InputTypes.TextVariationPersonName,
                    "date" => InputTypes.ClassDatetime | InputTypes.DatetimeVariationDate,
                    "time" => InputTypes.ClassDatetime | InputTypes.DatetimeVariationTime,
                    _ => InputTypes.Null,
                };
            }
            return t;
        }

        public event EventHandler<TextChangedEventArgs> TextChanged;
        public event EventHandler<TextChangedEventArgs> BeforeTextChanged;
        public event EventHandler<AfterTextChangedEventArgs> AfterTextChanged;
        public event EventHandler<EditorActionEventArgs> EditorAction;

        public virtual string Text
        {
            get => _text?.ToString() ?? "";
            set => SetText(new Java.Lang.String(value ?? ""), BufferType.Normal);
        }

        public Java.Lang.ICharSequence TextFormatted
        {
            get => _text;
            set => SetText(value, BufferType.Normal);
        }

        public void SetText(string text, BufferType type) => SetText(new Java.Lang.String(text ?? ""), type);
        public void SetText(int resid) => Text = Resources.GetString(resid);
        public void SetText(char[] text, int start, int len) => Text = new string(text, start, len);

        public virtual void SetText(Java.Lang.ICharSequence text, BufferType type)
        {
            text ??= new Java.Lang.String("");
            var old = _text;
            var oldLength = old?.Length() ?? 0;
            BeforeTextChanged?.Invoke(this, new TextChangedEventArgs(old?.ToString() ?? "", 0, oldLength, text.Length()));
            foreach (var w in _watchers.ToList())
                w.BeforeTextChanged(old, 0, oldLength, text.Length());
            // A Spannable buffer type keeps the given sequence as is here, whereas Android copies
            // it into a new spannable.
            _text = type == BufferType.Editable || this is EditText ? new SpannableStringBuilder(text) : text;
            if (this is EditText && SelectionStart > _text.Length())
                SetSelectionInternal(_text.Length(), _text.Length());
            OnTextChanged(_text, 0, oldLength, _text.Length());
            TextChanged?.Invoke(this, new TextChangedEventArgs(_text.ToString(), 0, oldLength, _text.Length()));
            foreach (var w in _watchers.ToList())
                w.OnTextChanged(_text, 0, oldLength, _text.Length());
            var editable = _text as IEditable ?? new SpannableStringBuilder(_text);
            AfterTextChanged?.Invoke(this, new AfterTextChangedEventArgs(editable));
            foreach (var w in _watchers.ToList())
                w.AfterTextChanged(editable);
        }

        protected virtual void OnTextChanged(Java.Lang.ICharSequence text, int start, int lengthBefore, int lengthAfter) { }
        /// <summary>
        /// Appending goes through the whole-text setter, so watchers see start 0 and the full old
        /// length, whereas Android appends to an editable buffer and reports only the added range.
        /// </summary>
        public void Append(string text) => Text = Text + text;
        public void Append(Java.Lang.ICharSequence text) => Append(text?.ToString());
        public int Length() => _text?.Length() ?? 0;
        public IEditable EditableText => _text as IEditable;

        public void AddTextChangedListener(ITextWatcher watcher) => _watchers.Add(watcher);
        public void RemoveTextChangedListener(ITextWatcher watcher) => _watchers.Remove(watcher);

        public string Hint { get; set; }
        public Java.Lang.ICharSequence HintFormatted { get => Hint == null ? null : new Java.Lang.String(Hint); set => Hint = value?.ToString(); }
        public void SetHint(int resid) => Hint = Resources.GetString(resid);

        public ColorStateList TextColors => _textColors;
        public int CurrentTextColor => _textColors.GetColorForState(GetDrawableState(), _textColors.DefaultColor);
        public virtual void SetTextColor(Color color) => _textColors = ColorStateList.ValueOf(color);
        public virtual void SetTextColor(ColorStateList colors) => _textColors = colors ?? ColorStateList.ValueOf(Color.Black);
        public ColorStateList HintTextColors { get; private set; }
        public void SetHintTextColor(Color color) => HintTextColors = ColorStateList.ValueOf(color);
        public void SetHintTextColor(ColorStateList colors) => HintTextColors = colors;
        public ColorStateList LinkTextColors { get; private set; }
        public void SetLinkTextColor(Color color) => LinkTextColors = ColorStateList.ValueOf(color);
        public void SetLinkTextColor(ColorStateList colors) => LinkTextColors = colors;
        public int HighlightColor { get; private set; }
        public void SetHighlightColor(Color color) => HighlightColor = color;

        /// <summary>The text size in pixels (as Android's getTextSize).</summary>
        public float TextSize { get => _textSize; set => SetTextSize(ComplexUnitType.Sp, value); }
        public void SetTextSize(ComplexUnitType unit, float size) => _textSize = TypedValue.ApplyDimension(unit, size, Resources.DisplayMetrics);
        public Typeface Typeface { get; set; } = Typeface.Default;
        public void SetTypeface(Typeface tf) => Typeface = tf;
        public void SetTypeface(Typeface tf, TypefaceStyle style) => Typeface = Typeface.Create(tf, style);
        /// <summary>
        /// A new paint is built on each call, so changes made to it are lost, unlike Android, which
        /// returns the view's own paint.
        /// </summary>
        public TextPaint Paint => new TextPaint { TextSize = _textSize, Color = new Color(CurrentTextColor), AntiAlias = true }.Also(p => p.SetTypeface(Typeface));
        public PaintFlags PaintFlags { get; set; }
        public GravityFlags Gravity { get; set; } = GravityFlags.Top | GravityFlags.Start;
        public void SetGravity(GravityFlags gravity) => Gravity = gravity;

        public int MaxLines => _maxLines;
        public void SetMaxLines(int maxLines) => _maxLines = maxLines;
        public int MinLines { get; private set; }
        public void SetMinLines(int minLines) => MinLines = minLines;
        public void SetLines(int lines) { _maxLines = lines; MinLines = lines; }
        public void SetSingleLine() => SetSingleLine(true);
        public void SetSingleLine(bool singleLine) => _maxLines = singleLine ? 1 : int.MaxValue;
        /// <summary>
        /// The ems, scrolling, font padding, line spacing, shadow and cursor drawable setters store
        /// nothing here and never affect measuring, unlike Android.
        /// </summary>
        public void SetMaxEms(int maxEms) { }
        public void SetEms(int ems) { }
        public int MaxWidth { get; private set; } = int.MaxValue;
        public void SetMaxWidth(int maxPixels) => MaxWidth = maxPixels;
        public int MaxHeight { get; private set; } = int.MaxValue;
        public void SetMaxHeight(int maxPixels) => MaxHeight = maxPixels;
        public void SetMinWidth(int minPixels) => SetMinimumWidth(minPixels);
        public void SetMinHeight(int minPixels) => SetMinimumHeight(minPixels);
        /// <summary>
        /// The layout parameters are replaced with plain ones, dropping margins, whereas Android's
        /// setWidth sets the minimum and maximum width instead.
        /// </summary>
        public void SetWidth(int pixels) => LayoutParameters = new ViewGroup.LayoutParams(pixels, LayoutParameters?.Height ?? ViewGroup.LayoutParams.WrapContent);
        public void SetHeight(int pixels) => LayoutParameters = new ViewGroup.LayoutParams(LayoutParameters?.Width ?? ViewGroup.LayoutParams.WrapContent, pixels);
        public TextUtils.TruncateAt Ellipsize { get; set; }
        public Java.Util.Locale TextLocale { get; set; }
        public void SetEllipsize(TextUtils.TruncateAt where) => Ellipsize = where;
        public void SetHorizontallyScrolling(bool whether) { }
        public void SetIncludeFontPadding(bool includepad) { }
        public void SetLineSpacing(float add, float mult) { }
        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;
        public bool AllCaps { get; private set; }
        public void SetTextIsSelectable(bool selectable) => TextIsSelectable = selectable;
        public bool TextIsSelectable { get; private set; }
        public void SetSelectAllOnFocus(bool selectAllOnFocus) => SelectAllOnFocus = selectAllOnFocus;
        public bool SelectAllOnFocus { get; private set; }
        public void SetShadowLayer(float radius, float dx, float dy, Color color) { }
        public void SetTextAppearance(int resId) => TextAppearance = resId;
        public void SetTextAppearance(Context context, int resId) => TextAppearance = resId;
        public int TextAppearance { get; private set; }
        public void SetTextCursorDrawable(int drawable) { }
        public void SetTextCursorDrawable(Drawable textCursorDrawable) { }
        public bool LinksClickable { get; set; } = true;
        public IMovementMethod MovementMethod { get; set; }
        public ITransformationMethod TransformationMethod { get; set; }
        public IKeyListener KeyListener { get; set; }
        public int AutoLinkMask { get; set; }
        public int CompoundDrawablePadding { get; set; }
        /// <summary>
        /// A fresh layout is built on every call, while Android returns its cached layout, which is
        /// null before the view is laid out.
        /// </summary>
        public Layout Layout => new StaticLayout(_text, Paint, System.Math.Max(0, Width - PaddingLeft - PaddingRight), Layout.Alignment.AlignNormal, 1, 0, true);
        public int LineCount => Layout.LineCount;
        public int LineHeight => (int)System.Math.Ceiling(Paint.Descent() - Paint.Ascent());

        // Errors shown on the field.
        public string Error { get; set; }
        public Java.Lang.ICharSequence ErrorFormatted { get => Error == null ? null : new Java.Lang.String(Error); set => Error = value?.ToString(); }
        /// <summary>
        /// The icon is ignored here, while Android shows it beside the error.
        /// </summary>
        public void SetError(string error, Drawable icon) => Error = error;

        // Input.
        public virtual InputTypes InputType { get; set; } = InputTypes.Null;
        public ImeAction ImeOptions { get; set; }
        public string ImeActionLabel { get; private set; }
        public ImeAction ImeActionId { get; private set; }
        public void SetImeActionLabel(string label, ImeAction actionId) { ImeActionLabel = label; ImeActionId = actionId; }
        public void SetImeActionLabel(Java.Lang.ICharSequence label, ImeAction actionId) => SetImeActionLabel(label?.ToString(), actionId);
        public void SetRawInputType(InputTypes type) => InputType = type;
        public void SetOnEditorActionListener(IOnEditorActionListener l) => _editorActionListener = l;

        /// <summary>The keyboard's action key (Done, Next, Search ...), as the IME sends it.</summary>
        public virtual void OnEditorAction(ImeAction actionCode)
        {
            // The event and the listener are both kept and tried in turn, whereas in Xamarin the
            // event is bound through the listener, so setting one replaces the other.
            if (EditorAction != null)
            {
                var args = new EditorActionEventArgs(true, actionCode, null);
                EditorAction(this, args);
                if (args.Handled)
                    return;
            }
            if (_editorActionListener != null && _editorActionListener.OnEditorAction(this, actionCode, null))
                return;
            // Only Done has a default here, hiding the soft keyboard; Android also moves focus for
            // Next and Previous.
            if (actionCode == ImeAction.Done)
                (Context.GetSystemService(Context.InputMethodService) as InputMethodManager)?.HideSoftInputFromWindow(WindowToken, HideSoftInputFlags.None);
        }

        // Selection.
        public int SelectionStart { get; private set; }
        public int SelectionEnd { get; private set; }
        public bool HasSelection => SelectionStart != SelectionEnd;
        internal void SetSelectionInternal(int start, int stop)
        {
            SelectionStart = start;
            SelectionEnd = stop;
            OnSelectionChanged(start, stop);
        }
        protected virtual void OnSelectionChanged(int selStart, int selEnd) { }

        // Compound drawables.
        public Drawable[] GetCompoundDrawables() => (Drawable[])_compound.Clone();
        public Drawable[] GetCompoundDrawablesRelative() => GetCompoundDrawables();
        public void SetCompoundDrawables(Drawable left, Drawable top, Drawable right, Drawable bottom) { _compound[0] = left; _compound[1] = top; _compound[2] = right; _compound[3] = bottom; }
        /// <summary>
        /// No bounds are set on the drawables here, whereas Android sets each one to its intrinsic
        /// size.
        /// </summary>
        public void SetCompoundDrawablesWithIntrinsicBounds(Drawable left, Drawable top, Drawable right, Drawable bottom) => SetCompoundDrawables(left, top, right, bottom);
        public void SetCompoundDrawablesWithIntrinsicBounds(int left, int top, int right, int bottom) => SetCompoundDrawables(D(left), D(top), D(right), D(bottom));
        public void SetCompoundDrawablesRelative(Drawable start, Drawable top, Drawable end, Drawable bottom) => SetCompoundDrawables(start, top, end, bottom);
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(Drawable start, Drawable top, Drawable end, Drawable bottom) => SetCompoundDrawables(start, top, end, bottom);
        public void SetCompoundDrawablesRelativeWithIntrinsicBounds(int start, int top, int end, int bottom) => SetCompoundDrawables(D(start), D(top), D(end), D(bottom));
        Drawable D(int id) => id == 0 ? null : Resources.GetDrawable(id);

        public override bool OnCheckIsTextEditor() => this is EditText;

        protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
        {
            var paint = Paint;
            // Lines are counted only at newline characters, with no wrapping, and the minimum
            // lines, maximum width and height and compound drawables are ignored, unlike Android's
            // measuring.
            var lines = System.Math.Max(1, System.Math.Min(_maxLines, Text.Split('\n').Length));
            var w = (int)System.Math.Ceiling(Text.Split('\n').Select(l => paint.MeasureText(l)).DefaultIfEmpty(0).Max()) + PaddingLeft + PaddingRight;
            var h = (int)System.Math.Ceiling(lines * (paint.Descent() - paint.Ascent())) + PaddingTop + PaddingBottom;
            SetMeasuredDimension(ResolveSize(System.Math.Max(w, SuggestedMinimumWidth), widthMeasureSpec), ResolveSize(System.Math.Max(h, SuggestedMinimumHeight), heightMeasureSpec));
        }

        public enum BufferType { Normal = 0, Spannable = 1, Editable = 2 }

        public interface IOnEditorActionListener : IJavaObject, IDisposable
        {
            bool OnEditorAction(TextView v, ImeAction actionId, KeyEvent e);
        }

        public class EditorActionEventArgs : EventArgs
        {
            public EditorActionEventArgs(bool handled, ImeAction actionId, KeyEvent e) { Handled = handled; ActionId = actionId; Event = e; }
            public bool Handled { get; set; }
            public ImeAction ActionId { get; }
            public KeyEvent Event { get; }
        }

        public override string ToString() => $"{GetType().Name}{{id={Id}, text={Text}}}";
    }

    static class PaintExtensions
    {
        public static T Also<T>(this T value, Action<T> action) { action(value); return value; }
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { Focusable = true; FocusableInTouchMode = true; InputType = InputTypes.ClassText; }
        public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { Focusable = true; FocusableInTouchMode = true; if (InputType == InputTypes.Null) InputType = InputTypes.ClassText; }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Focusable = true; FocusableInTouchMode = true; if (InputType == InputTypes.Null) InputType = InputTypes.ClassText; }
        public EditText(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Focusable = true; FocusableInTouchMode = true; }
        protected EditText(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public void SetSelection(int index) => SetSelection(index, index);
        public void SetSelection(int start, int stop)
        {
            // An IllegalArgumentException is thrown here, whereas Android's selection range check
            // throws IndexOutOfBoundsException.
            if (start < 0 || stop < 0 || start > Length() || stop > Length())
                throw new Java.Lang.IllegalArgumentException($"setSpan ({start} ... {stop}) ends beyond length {Length()}");
            SetSelectionInternal(start, stop);
        }
        public void SelectAll() => SetSelection(0, Length());
        public void ExtendSelection(int index) => SetSelection(SelectionStart, index);

        /// <summary>The user typing: replaces the selection with the text and moves the cursor after it.</summary>
        public void Type(string text)
        {
            int s = System.Math.Min(SelectionStart, SelectionEnd), e = System.Math.Max(SelectionStart, SelectionEnd);
            var current = Text;
            s = System.Math.Min(s, current.Length);
            e = System.Math.Min(e, current.Length);
            Text = current.Substring(0, s) + text + current.Substring(e);
            SetSelectionInternal(s + text.Length, s + text.Length);
        }
    }

    public class Button : TextView
    {
        /// <summary>
        /// Only this constructor centers the text, while Android centers buttons through their
        /// default style whichever constructor is used.
        /// </summary>
        public Button(Context context) : base(context) { Clickable = true; Focusable = true; Gravity = GravityFlags.Center; }
        public Button(Context context, IAttributeSet attrs) : base(context, attrs) { Clickable = true; Focusable = true; }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs, defStyleAttr) { Clickable = true; Focusable = true; }
        public Button(Context context, IAttributeSet attrs, int defStyleAttr, int defStyleRes) : base(context, attrs, defStyleAttr, defStyleRes) { Clickable = true; Focusable = true; }
        protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
}
