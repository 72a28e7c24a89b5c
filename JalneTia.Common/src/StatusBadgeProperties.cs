/*
 * Holds a status badge's fill color, text and text color; the text color is StyleHelper.Paper
 * unless one is given.
 */
namespace JalneTia
{
  public class StatusBadgeProperties
  {
    public StatusBadgeProperties(Color badgeColor, string badgeText, Color badgeTextColor) : this(badgeColor, badgeText) => TextColor = badgeTextColor;

    public StatusBadgeProperties(Color badgeColor, string badgeText)
    {
      TextColor = StyleHelper.Paper;
      Color = badgeColor;
      Text = badgeText;
    }

    /// <summary>
    /// The parameterless form gives a white badge with empty text.
    /// </summary>
    public StatusBadgeProperties() : this(StyleHelper.White, string.Empty) {}

    public Color Color { get; set; }

    public Color TextColor { get; set; }

    public string Text { get; set; }
  }
}
