/*
 * String helpers for display: initials, upper-cased prefixes, Pascal-case splitting, tolerant
 * array deconstruction, and escaping for HTML, URLs and a rich text editor's script.
 */
using Microsoft.Maui.Graphics;
using System.Text.RegularExpressions;
using System.Net;
using System.Web;

namespace JalneTia;

public static class StringExtensions
{
    private static readonly Regex _regexInner = new("(\\P{Ll})(\\P{Ll}\\p{Ll})");
    private static readonly Regex _regexOuter = new("(\\p{Ll})(\\P{Ll})");

    public static string ExtractInitials(this string text)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;

        // Splits on single spaces after trimming. "ada lovelace" gives "AL" from the first and
        // last words, while the single word "ada" gives its first two letters, "AD".
        var words = text.Trim().Split(' ');
        if (words.Any())
        {
            if (words.Length > 1)
            {
                var first = words.First().ExtractFirstCharacter();
                var last = words.Last().ExtractFirstCharacter();
                return (first + last).Trim();
            }

            return words.First().ExtractFirstCharacter(0, 2).Trim();
        }

        return string.Empty;
    }

    public static string ExtractFirstCharacter(this string text, int rangeStart = 0, int rangeEnd = 1)
    {
        if (string.IsNullOrEmpty(text))
            return string.Empty;
        if (rangeEnd> text.Length)            
            rangeEnd = text.Length;  
        
        // GetRange takes rangeEnd characters starting at rangeStart, once rangeEnd is clamped to
        // the length, so "x" asked for two characters gives "X".
        var chars = text.ToCharArray().ToList().GetRange(rangeStart, rangeEnd);
        return string.Join(string.Empty, chars).ToUpper();
    }

    public static string AddLineBreak(this string value)
    {
        if (!string.IsNullOrEmpty(value))
            return value + "\n";
        return string.Empty;
    }

    public static string SplitPascalCase(this string str)
    {
        if (string.IsNullOrWhiteSpace(str))
            return str;

        try
        {
            // The inner pass splits an acronym from the word after it ("HTMLParser" becomes "HTML
            // Parser"). The outer pass splits a lowercase letter from the next non-lowercase one
            // ("splitPascal" becomes "split Pascal"). A regex failure is reported and the input is
            // returned unchanged.
            return _regexOuter.Replace(_regexInner.Replace(str, "$1 $2"), "$1 $2");
        }
        catch (Exception e)
        {
            e.HandleException();
            return str;
        }
    }

    public static void Deconstruct(this string[]? stringArray, out string first, out string second, out string third, out string fourth, out string fifth)
    {
        // Lets callers write var (a, b, c, d, e) = parts. Missing or null elements become empty
        // strings, and the rest are trimmed.
        int length = stringArray?.Length ?? 0;
        first = length > 0 ? stringArray![0]?.Trim() ?? "" : "";
        second = length > 1 ? stringArray![1]?.Trim() ?? "" : "";
        third = length > 2 ? stringArray![2]?.Trim() ?? "" : "";
        fourth = length > 3 ? stringArray![3]?.Trim() ?? "" : "";
        fifth = length > 4 ? stringArray![4]?.Trim() ?? "" : "";
    }

    public static string? EscapeHtmlForRichTextEditor(this string? html)
    {
        // Backslashes are doubled first so the escapes added for backticks and ${ are not doubled
        // again. These are the sequences that end or interpolate a JavaScript template literal.
        return html?.Replace(@"\", @"\\")
                    .Replace(@"`", @"\`")
                    .Replace(@"${", @"\${");
    }

    /// <summary>
    /// A literal '+' in the name is encoded as %2B, so it is not turned into a space by the swap
    /// below.
    /// </summary>
    public static string? PrepareFileNameForWebView(this string filename)
    {
        // URL encodes this as utf-8, encodes spaces to '+' and there-after we encode them back to space

        return HttpUtility.UrlEncode(filename)?.Replace("+", " ");
    }

    public static string FormatHtml(this string html, params string[] args)
    {
        // Only the arguments are HTML-encoded, not the format string, so "<b>{0}</b>" with "a<b"
        // yields "<b>a&lt;b</b>".
        var encodedArgs = args.Select(WebUtility.HtmlEncode).ToArray();
        return string.Format(html, encodedArgs);
    }

    public static string HtmlEncode(this string value)
    {
        return WebUtility.HtmlEncode(value);
    }
}
