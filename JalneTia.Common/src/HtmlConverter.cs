using System.Text.RegularExpressions;

namespace JalneTia;

/// <summary>
/// Turns the HTML of a formatted description into the plain text kept beside it: block ends and
/// line breaks become new lines, list items start with a bullet, other tags are dropped and
/// entities decoded.
/// </summary>
public static class HtmlConverter
{
    private static readonly Regex _lineBreaks = new Regex(@"<br\s*/?>|</(p|div|h[1-6]|li|tr)>", RegexOptions.IgnoreCase);
    private static readonly Regex _listItems = new Regex(@"<li[^>]*>", RegexOptions.IgnoreCase);
    private static readonly Regex _hidden = new Regex(@"<(script|style)[^>]*>.*?</\1>", RegexOptions.IgnoreCase | RegexOptions.Singleline);
    private static readonly Regex _tags = new Regex(@"<[^>]*>");
    private static readonly Regex _blankLines = new Regex(@"[ \t]*\n[ \t]*(\n[ \t]*)+");

    public static string ConvertToPlainText(string html)
    {
        if (string.IsNullOrEmpty(html))
            return html;

        var text = html.Replace("\r", "").Replace("\n", " ");
        text = _hidden.Replace(text, "");
        text = _lineBreaks.Replace(text, "\n");
        text = _listItems.Replace(text, "• ");
        text = _tags.Replace(text, "");
        text = WebUtility.HtmlDecode(text).Replace('\u00A0', ' ');
        return _blankLines.Replace(text, "\n\n").Trim();
    }
}
