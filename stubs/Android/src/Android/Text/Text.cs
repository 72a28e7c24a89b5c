// Stands in for Android.Text, .Text.Method and .Text.Style (Mono.Android): input types, text watchers, spannable text keeping its spans, Html to plain text, TextUtils, TextPaint and a StaticLayout that breaks lines by measured width.
using System.Text.RegularExpressions;
using Android.Graphics;
using Android.Runtime;
using Color = Android.Graphics.Color;
using Paint = Android.Graphics.Paint;

namespace Android.Text
{
    [Flags]
    public enum InputTypes
    {
        Null = 0, ClassText = 1, ClassNumber = 2, ClassPhone = 3, ClassDatetime = 4, TextFlagCapCharacters = 4096, TextFlagCapWords = 8192,
        TextFlagCapSentences = 16384, TextFlagAutoCorrect = 32768, TextFlagAutoComplete = 65536, TextFlagMultiLine = 131072, TextFlagImeMultiLine = 262144,
        TextFlagNoSuggestions = 524288, TextVariationUri = 16, TextVariationEmailAddress = 32, TextVariationEmailSubject = 48, TextVariationShortMessage = 64,
        TextVariationLongMessage = 80, TextVariationPersonName = 96, TextVariationPostalAddress = 112, TextVariationPassword = 128, TextVariationVisiblePassword = 144,
        TextVariationWebEditText = 160, TextVariationFilter = 176, TextVariationPhonetic = 192, NumberFlagSigned = 4096, NumberFlagDecimal = 8192,
        NumberVariationPassword = 16, DatetimeVariationDate = 16, DatetimeVariationTime = 32, MaskClass = 15, MaskVariation = 4080, MaskFlags = 16773120,
    }

    [Flags]
    public enum SpanTypes { ExclusiveExclusive = 33, ExclusiveInclusive = 34, InclusiveExclusive = 17, InclusiveInclusive = 18, Paragraph = 51, MarkMark = 17, PointPoint = 34 }

    public interface ITextWatcher : IJavaObject, IDisposable
    {
        void AfterTextChanged(IEditable s);
        void BeforeTextChanged(Java.Lang.ICharSequence s, int start, int count, int after);
        void OnTextChanged(Java.Lang.ICharSequence s, int start, int before, int count);
    }

    public interface ISpanned : Java.Lang.ICharSequence
    {
        Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type);
        int GetSpanStart(Java.Lang.Object tag);
        int GetSpanEnd(Java.Lang.Object tag);
        SpanTypes GetSpanFlags(Java.Lang.Object tag);
    }

    public interface ISpannable : ISpanned
    {
        void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags);
        void RemoveSpan(Java.Lang.Object what);
    }

    public interface IEditable : ISpannable
    {
        IEditable Append(Java.Lang.ICharSequence text);
        IEditable Replace(int st, int en, Java.Lang.ICharSequence text);
        IEditable Insert(int where, Java.Lang.ICharSequence text);
        IEditable Delete(int st, int en);
        void Clear();
    }

    /// <summary>Text with spans (the span objects, their ranges and flags).</summary>
    public class SpannableStringBuilder : Java.Lang.Object, IEditable
    {
        protected System.Text.StringBuilder Buffer;
        readonly List<(Java.Lang.Object What, int Start, int End, SpanTypes Flags)> _spans = new List<(Java.Lang.Object, int, int, SpanTypes)>();

        public SpannableStringBuilder() : this("") { }
        public SpannableStringBuilder(string text) { Buffer = new System.Text.StringBuilder(text ?? ""); }
        /// <summary>
        /// Spans are copied only when the source is this stub's own builder, so any other spanned
        /// source loses its spans, while Android copies the spans of every spanned source.
        /// </summary>
        public SpannableStringBuilder(Java.Lang.ICharSequence text)
        {
            Buffer = new System.Text.StringBuilder(text?.ToString() ?? "");
            if (text is SpannableStringBuilder s)
                _spans.AddRange(s._spans);
        }

        public char CharAt(int index) => Buffer[index];
        public int Length() => Buffer.Length;
        public Java.Lang.ICharSequence SubSequenceFormatted(int start, int end) => new SpannableStringBuilder(Buffer.ToString(start, end - start));
        public override string ToString() => Buffer.ToString();

        public void SetSpan(Java.Lang.Object what, int start, int end, SpanTypes flags)
        {
            RemoveSpan(what);
            _spans.Add((what, start, end, flags));
        }
        public void RemoveSpan(Java.Lang.Object what) => _spans.RemoveAll(s => s.What == what);
        /// <summary>
        /// The type argument is ignored, so every span that overlaps the range comes back, unlike
        /// Android, which returns only spans of the given class.
        /// </summary>
        public Java.Lang.Object[] GetSpans(int start, int end, Java.Lang.Class type) => _spans.Where(s => s.Start <= end && s.End >= start).Select(s => s.What).ToArray();
        public T[] GetSpans<T>(int start, int end) => _spans.Where(s => s.Start <= end && s.End >= start).Select(s => s.What).OfType<T>().ToArray();
        public int GetSpanStart(Java.Lang.Object tag) => _spans.FirstOrDefault(s => s.What == tag) is var s && s.What != null ? s.Start : -1;
        public int GetSpanEnd(Java.Lang.Object tag) => _spans.FirstOrDefault(s => s.What == tag) is var s && s.What != null ? s.End : -1;
        public SpanTypes GetSpanFlags(Java.Lang.Object tag) => _spans.FirstOrDefault(s => s.What == tag).Flags;

        public IEditable Append(Java.Lang.ICharSequence text) => Replace(Buffer.Length, Buffer.Length, text);
        public SpannableStringBuilder Append(string text) { Replace(Buffer.Length, Buffer.Length, new Java.Lang.String(text)); return this; }
        public IEditable Insert(int where, Java.Lang.ICharSequence text) => Replace(where, where, text);
        public IEditable Delete(int st, int en) => Replace(st, en, new Java.Lang.String(""));
        public void Clear() { Buffer.Clear(); _spans.Clear(); }

        /// <summary>
        /// Span positions shift by the length change without reading each span's inclusive or
        /// exclusive flags, whereas Android decides by those flags whether text inserted at a span
        /// edge joins the span.
        /// </summary>
        public IEditable Replace(int st, int en, Java.Lang.ICharSequence text)
        {
            var s = text?.ToString() ?? "";
            Buffer.Remove(st, en - st).Insert(st, s);
            var delta = s.Length - (en - st);
            for (var i = 0; i < _spans.Count; i++)
            {
                var span = _spans[i];
                _spans[i] = (span.What, span.Start >= en ? span.Start + delta : span.Start, span.End >= en ? span.End + delta : System.Math.Min(span.End, st + s.Length), span.Flags);
            }
            if (text is SpannableStringBuilder other)
                foreach (var o in other._spans)
                    _spans.Add((o.What, o.Start + st, o.End + st, o.Flags));
            return this;
        }
    }

    public static class Editable
    {
        public class Factory : Java.Lang.Object
        {
            public static Factory Instance { get; } = new Factory();
            public IEditable NewEditable(Java.Lang.ICharSequence source) => new SpannableStringBuilder(source);
        }
    }

    [Flags]
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    /// <summary>HTML to text: tags dropped (block tags and &lt;br&gt; as line breaks), entities decoded, links kept as URLSpans.</summary>
    public static class Html
    {
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);

        /// <summary>
        /// Only links become spans; other formatting such as bold or italic tags is dropped,
        /// whereas Android turns those tags into style spans. The flags argument is ignored, so
        /// compact and legacy modes give the same text, while in Android they differ in the line
        /// breaks between blocks.
        /// </summary>
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var result = new SpannableStringBuilder();
            if (string.IsNullOrEmpty(source))
                return result;
            var pos = 0;
            var openLink = -1;
            string href = null;
            foreach (Match m in Regex.Matches(source, @"<(/?)(\w+)([^>]*)>"))
            {
                result.Append(Decode(source.Substring(pos, m.Index - pos)));
                pos = m.Index + m.Length;
                var tag = m.Groups[2].Value.ToLowerInvariant();
                var closing = m.Groups[1].Value == "/";
                if (tag == "br" || (closing && (tag == "p" || tag == "div" || tag == "li")) || (!closing && tag == "li"))
                    result.Append("\n");
                else if (tag == "a" && !closing)
                {
                    openLink = result.Length();
                    href = Regex.Match(m.Groups[3].Value, "href\\s*=\\s*[\"']([^\"']*)").Groups[1].Value;
                }
                else if (tag == "a" && openLink >= 0)
                {
                    result.SetSpan(new Style.URLSpan(href), openLink, result.Length(), SpanTypes.ExclusiveExclusive);
                    openLink = -1;
                }
            }
            result.Append(Decode(source.Substring(pos)));
            return result;
        }

        static string Decode(string s) => System.Net.WebUtility.HtmlDecode(Regex.Replace(s, @"\s+", " "));

        /// <summary>
        /// Spans are dropped and the whole text becomes one paragraph, while Android writes tags
        /// for the spans and a paragraph per block.
        /// </summary>
        public static string ToHtml(ISpanned text) => "<p dir=\"ltr\">" + System.Net.WebUtility.HtmlEncode(text?.ToString() ?? "").Replace("\n", "<br>\n") + "</p>\n";
        public static string EscapeHtml(Java.Lang.ICharSequence text) => System.Net.WebUtility.HtmlEncode(text?.ToString() ?? "");
    }

    public static class TextUtils
    {
        public enum TruncateAt { Start = 0, Middle = 1, End = 2, Marquee = 3 }

        public static bool IsEmpty(string str) => string.IsNullOrEmpty(str);
        public static bool IsEmpty(Java.Lang.ICharSequence str) => str == null || str.Length() == 0;
        public static string Join(string delimiter, IEnumerable<object> tokens) => string.Join(delimiter, tokens);
        public static bool IsDigitsOnly(string str) => str.All(char.IsDigit);
        public static string HtmlEncode(string s) => System.Net.WebUtility.HtmlEncode(s);

        /// <summary>
        /// Only Start cuts from the front; Middle and Marquee are handled like End here, whereas
        /// Android puts the ellipsis in the middle for Middle.
        /// </summary>
        public static Java.Lang.ICharSequence Ellipsize(Java.Lang.ICharSequence text, TextPaint p, float avail, TruncateAt where)
        {
            var s = text.ToString();
            if (p.MeasureText(s) <= avail)
                return text;
            while (s.Length > 0 && p.MeasureText(s + "…") > avail)
                s = where == TruncateAt.Start ? s.Substring(1) : s.Substring(0, s.Length - 1);
            return new Java.Lang.String(where == TruncateAt.Start ? "…" + s : s + "…");
        }
    }

    public class TextPaint : Paint
    {
        public TextPaint() { }
        public TextPaint(PaintFlags flags) : base(flags) { }
        public TextPaint(Paint p) : base(p) { }

        public int LinkColor { get; set; }
        public float Density { get; set; } = 1f;
        public int BgColor { get; set; }
    }

    /// <summary>Text laid out in lines: words are broken onto a new line when the measured width passes the layout width.</summary>
    public abstract class Layout : Java.Lang.Object
    {
        protected readonly List<(int Start, int End)> Lines = new List<(int, int)>();
        /// <summary>
        /// The spacing arguments are ignored, so line tops and Height use the font height alone,
        /// whereas Android adds the given spacing to each line.
        /// </summary>
        protected Layout(Java.Lang.ICharSequence text, TextPaint paint, int width, Alignment align, float spacingMult, float spacingAdd)
        {
            Text = text?.ToString() ?? "";
            Paint = paint;
            Width = width;
            _align = align;
        }

        public string Text { get; }
        public TextPaint Paint { get; }
        public int Width { get; }
        readonly Alignment _align;
        public Alignment GetAlignment() => _align;
        public int LineCount => Lines.Count;
        public int Height => (int)System.Math.Ceiling(LineCount * (Paint.Descent() - Paint.Ascent()));
        public int GetLineStart(int line) => Lines[line].Start;
        public int GetLineEnd(int line) => Lines[line].End;
        public float GetLineWidth(int line) => Paint.MeasureText(Text.Substring(Lines[line].Start, Lines[line].End - Lines[line].Start).TrimEnd());
        public virtual int GetEllipsisCount(int line) => 0;
        public int GetLineTop(int line) => (int)(line * (Paint.Descent() - Paint.Ascent()));
        public int GetLineBottom(int line) => GetLineTop(line + 1);
        /// <summary>
        /// Each line is drawn at x = 0 whatever the alignment, while Android offsets lines for
        /// centre or opposite alignment.
        /// </summary>
        public void Draw(Canvas canvas)
        {
            for (var i = 0; i < Lines.Count; i++)
                canvas.DrawText(Text.Substring(Lines[i].Start, Lines[i].End - Lines[i].Start), 0, GetLineTop(i) - Paint.Ascent(), Paint);
        }

        protected void BreakLines(int maxLines)
        {
            var start = 0;
            while (start < Text.Length && Lines.Count < maxLines)
            {
                var end = start;
                var lastBreak = -1;
                while (end < Text.Length && Text[end] != '\n')
                {
                    if (Width > 0 && Paint.MeasureText(Text.Substring(start, end - start + 1)) > Width && end > start)
                        break;
                    if (Text[end] == ' ')
                        lastBreak = end + 1;
                    end++;
                }
                if (end < Text.Length && Text[end] != '\n' && lastBreak > start)
                    end = lastBreak;
                Lines.Add((start, end));
                start = end < Text.Length && Text[end] == '\n' ? end + 1 : end;
            }
            if (Lines.Count == 0)
                Lines.Add((0, 0));
        }

        public enum Alignment { AlignNormal = 0, AlignOpposite = 1, AlignCenter = 2 }
    }

    public class StaticLayout : Layout
    {
        int _ellipsisCount;

        public StaticLayout(Java.Lang.ICharSequence source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
            : this(source, paint, width, align, spacingmult, spacingadd, int.MaxValue, false) { }

        StaticLayout(Java.Lang.ICharSequence source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, int maxLines, bool ellipsize)
            : base(source, paint, width, align, spacingmult, spacingadd)
        {
            BreakLines(maxLines);
            if (ellipsize && Lines.Count > 0 && Lines[^1].End < Text.Length)
                _ellipsisCount = Text.Length - Lines[^1].End;
        }

        public StaticLayout(string source, TextPaint paint, int width, Alignment align, float spacingmult, float spacingadd, bool includepad)
            : this(new Java.Lang.String(source), paint, width, align, spacingmult, spacingadd, includepad) { }

        public override int GetEllipsisCount(int line) => line == LineCount - 1 ? _ellipsisCount : 0;

        public sealed class Builder : Java.Lang.Object
        {
            readonly Java.Lang.ICharSequence _source;
            readonly TextPaint _paint;
            readonly int _width;
            Alignment _align = Alignment.AlignNormal;
            int _maxLines = int.MaxValue;
            TextUtils.TruncateAt? _ellipsize;
            float _mult = 1, _add;

            Builder(Java.Lang.ICharSequence source, TextPaint paint, int width) { _source = source; _paint = paint; _width = width; }

            public static Builder Obtain(Java.Lang.ICharSequence source, int start, int end, TextPaint paint, int width) => new Builder(source.SubSequenceFormatted(start, end), paint, width);
            public static Builder Obtain(string source, int start, int end, TextPaint paint, int width) => Obtain(new Java.Lang.String(source), start, end, paint, width);
            public Builder SetAlignment(Alignment alignment) { _align = alignment; return this; }
            public Builder SetMaxLines(int maxLines) { _maxLines = maxLines; return this; }
            public Builder SetEllipsize(TextUtils.TruncateAt? ellipsize) { _ellipsize = ellipsize; return this; }
            /// <summary>
            /// The ellipsized width and include-padding settings are ignored here, while Android
            /// applies both to the built layout.
            /// </summary>
            public Builder SetEllipsizedWidth(int ellipsizedWidth) => this;
            public Builder SetIncludePad(bool includePad) => this;
            public Builder SetLineSpacing(float spacingAdd, float spacingMult) { _add = spacingAdd; _mult = spacingMult; return this; }
            public StaticLayout Build() => new StaticLayout(_source, _paint, _width, _align, _mult, _add, _maxLines, _ellipsize != null);
        }
    }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public class AfterTextChangedEventArgs : EventArgs
    {
        public AfterTextChangedEventArgs(IEditable editable) { Editable = editable; }
        public IEditable Editable { get; }
    }
}

namespace Android.Text.Method
{
    public interface ITransformationMethod : IJavaObject, IDisposable
    {
        Java.Lang.ICharSequence GetTransformationFormatted(Java.Lang.ICharSequence source, Android.Views.View view);
    }

    public interface IMovementMethod : IJavaObject, IDisposable { }

    public interface IKeyListener : IJavaObject, IDisposable
    {
        Android.Text.InputTypes InputType { get; }
    }

    public class ReplacementTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
        public virtual Java.Lang.ICharSequence GetTransformationFormatted(Java.Lang.ICharSequence source, Android.Views.View view) => source;
    }

    public class PasswordTransformationMethod : ReplacementTransformationMethod
    {
        public static PasswordTransformationMethod Instance { get; } = new PasswordTransformationMethod();
        public override Java.Lang.ICharSequence GetTransformationFormatted(Java.Lang.ICharSequence source, Android.Views.View view) => new Java.Lang.String(new string('•', source?.Length() ?? 0));
    }

    /// <summary>
    /// With no override, source comes back unchanged, whereas Android shows carriage returns as
    /// zero-width characters.
    /// </summary>
    public class HideReturnsTransformationMethod : ReplacementTransformationMethod
    {
        public static HideReturnsTransformationMethod Instance { get; } = new HideReturnsTransformationMethod();
    }

    /// <summary>
    /// This stub has no members, so it handles no touches or link clicks, unlike Android, where it
    /// does.
    /// </summary>
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static LinkMovementMethod Instance { get; } = new LinkMovementMethod();
    }

    public class ScrollingMovementMethod : Java.Lang.Object, IMovementMethod
    {
        public static ScrollingMovementMethod Instance { get; } = new ScrollingMovementMethod();
    }

    public class DigitsKeyListener : Java.Lang.Object, IKeyListener
    {
        DigitsKeyListener(string accepted) { Accepted = accepted; }
        public string Accepted { get; }
        /// <summary>
        /// Always the bare number class, whereas Android adds the signed and decimal flags when the
        /// listener was made with sign or decimal.
        /// </summary>
        public Android.Text.InputTypes InputType => Android.Text.InputTypes.ClassNumber;
        public static DigitsKeyListener GetInstance(string accepted) => new DigitsKeyListener(accepted);
        public static DigitsKeyListener GetInstance(bool sign, bool @decimal) => new DigitsKeyListener("0123456789" + (sign ? "-+" : "") + (@decimal ? "." : ""));
    }
}

namespace Android.Text.Style
{
    public abstract class CharacterStyle : Java.Lang.Object { }
    public abstract class MetricAffectingSpan : CharacterStyle { }

    public class ForegroundColorSpan : CharacterStyle
    {
        public ForegroundColorSpan(Color color) { ForegroundColor = color; }
        public ForegroundColorSpan(int color) { ForegroundColor = new Color(color); }
        public Color ForegroundColor { get; }
    }

    public class BackgroundColorSpan : CharacterStyle
    {
        public BackgroundColorSpan(Color color) { BackgroundColor = color; }
        public Color BackgroundColor { get; }
    }

    public class StyleSpan : MetricAffectingSpan
    {
        public StyleSpan(TypefaceStyle style) { Style = style; }
        public TypefaceStyle Style { get; }
    }

    public class RelativeSizeSpan : MetricAffectingSpan
    {
        public RelativeSizeSpan(float proportion) { SizeChange = proportion; }
        public float SizeChange { get; }
    }

    public class AbsoluteSizeSpan : MetricAffectingSpan
    {
        public AbsoluteSizeSpan(int size) { Size = size; }
        public AbsoluteSizeSpan(int size, bool dip) { Size = size; Dip = dip; }
        public int Size { get; }
        public bool Dip { get; }
    }

    public class TypefaceSpan : MetricAffectingSpan
    {
        public TypefaceSpan(string family) { Family = family; }
        public TypefaceSpan(Typeface typeface) { Typeface = typeface; }
        public string Family { get; }
        public Typeface Typeface { get; }
    }

    public abstract class ClickableSpan : CharacterStyle
    {
        public abstract void OnClick(Android.Views.View widget);
        /// <summary>
        /// This stub's default does nothing, while Android's sets the link colour and underline on
        /// the paint.
        /// </summary>
        public virtual void UpdateDrawState(TextPaint ds) { }
    }

    public class URLSpan : ClickableSpan
    {
        public URLSpan(string url) { URL = url; }
        public string URL { get; }
        public override void OnClick(Android.Views.View widget) => widget.Context.StartActivity(new Android.Content.Intent(Android.Content.Intent.ActionView, Android.Net.Uri.Parse(URL)));
    }

    public class ImageSpan : Java.Lang.Object
    {
        public ImageSpan(Android.Graphics.Drawables.Drawable drawable) { Drawable = drawable; }
        public Android.Graphics.Drawables.Drawable Drawable { get; }
    }
}
