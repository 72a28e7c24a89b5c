/*
 * A palette of named colours, plus conversions between hex strings, SkiaSharp colours and packed
 * integers, and a PNG circle renderer. The colours are mutable public static fields built from hex
 * when the type initializes. Aliases copy another field's Color object at that moment and do not
 * follow later reassignment. The integer helpers come in two matched pairs with different byte
 * orders, and an int must be read back by the partner of the method that produced it.
 */
using Microsoft.Maui.Graphics;
using SkiaSharp;

namespace JalneTia;

public class StyleHelper
{
    public static Color TradesBlue = Color.FromHex("#0085FF");
    public static Color Blueprint = Color.FromHex("#009EC7");
    public static Color BlueprintDark = Color.FromHex("#006F8B");
    public static Color BlueprintLight = Color.FromHex("#99D8E9");
    public static Color BlueprintMidTint = Color.FromHex("#C4E9F2");
    public static Color BlueprintTint = Color.FromHex("#E5F5F9");
    public static Color BlueprintNew = Color.FromHex("#089EC7");
    public static Color BlueprintOpacity20White = Color.FromHex("#CCECF4");
    public static Color Blue = Color.FromHex("#5EA7ED");
    public static Color Teal = Color.FromHex("#00CED1");
    public static Color Laser = Color.FromHex("#EB5055");
    public static Color LaserDark = Color.FromHex("#A5383C");
    public static Color LaserLight = Color.FromHex("#F7B9BB");
    public static Color LaserTint = Color.FromHex("#FDEDEE");
    public static Color ScrewDriver = Color.FromHex("#FD8B00");
    public static Color ScrewDriverLight = Color.FromHex("#FEAE4D");
    public static Color ScrewDriverDark = Color.FromHex("#B16100");
    public static Color LunchBox = Color.FromHex("#46BE8A");
    public static Color LunchBoxDark = Color.FromHex("#318561");
    /// <summary>
    /// Static field initializers run in textual order, so an alias like this one must come after
    /// the field it copies. Placed above it, the alias would read null.
    /// </summary>
    public static Color InfoBlue = Blue;
    public static Color InfoBlueTint = Color.FromHex("#EEF6FD");
    public static Color WarningYellow = Color.FromHex("#DE8200");
    public static Color WarningYellowTint = Color.FromHex("#FFFAF5");
    public static Color InfoCloseButton = Color.FromHex("#8A8A8E");
    public static Color IcePack = Color.FromHex("#58C1AD");
    public static Color Lawn = Color.FromHex("#94C83D");
    public static Color RubberGlove = Color.FromHex("#FD8BB4");
    public static Color Soap = Color.FromHex("#8254C3");
    public static Color Jeans = Color.FromHex("#004B8C");
    public static Color Spark = Color.FromHex("#F8C231");
    public static Color Zinc = Color.FromHex("#97A3AA");
    public static Color DuctTape = Color.FromHex("#53616A");
    public static Color Paper = Color.FromHex("#F8F8F8");
    public static Color Aluminium = Color.FromHex("#EDEDED");
    public static Color Concrete = Color.FromHex("#D2D3D4");
    public static Color Slate = Color.FromHex("#939394");
    public static Color Graphite = Color.FromHex("#6C6C6C");
    public static Color Coal = Color.FromHex("#263238");
    public static Color Livid = Color.FromHex("#99A6AE");
    public static Color SettingsGrey = Color.FromHex("#526069");
    public static Color SettingsEnhancedEmptyStateLinkIconColour = Blueprint;

    #region [SettingsPage Colours]

    public static Color SettingsPageIndicatorColour = SettingsGrey;
    public static Color SettingsPageSelectedIndicatorColour = Blueprint;

    #endregion

    #region [Theme Hints]
    public static Color White = Color.FromHex("#FFFFFF");
    public static Color LightTextColor = White;                 // White
    public static Color LightBottomLineColor = White;           // White
    public static Color LightPlaceHolderTextColor = Color.FromHex("#B3E2EE");

    public static Color TextColor = Coal;                       // Coal
    public static Color TextColorOnDark = Paper;                // Paper
    public static Color DetailTextColor = Zinc;                 // Zinc
    public static Color CountTextColor = Blueprint;             // Blueprint
    public static Color PlaceholderTextColor = Concrete;        // Concrete
    public static Color DisabledTextColor = Zinc;               // Zinc

    public static Color ValidationFrameColor = Laser;           // Laser
    public static Color ValidationTextColor = White;            // White
    #endregion

    #region [Edit Text]
    public static Color EditTextDisabledTextColor = Color.FromHex("#4DC1DA");
    public static Color EditTextDisabledLineColor = Color.FromHex("#17AFCE");        // Blueprint Label Selection colour
    #endregion

    #region [Other]
    /// <summary>
    /// Unlike the fields around it, this is a property, so it returns whatever White holds at the
    /// moment it is read.
    /// </summary>
    public static Color SegmentSelectionColor => White;

    public static Color PasswordProgressBarWeakColor = Laser;
    public static Color PasswordProgressBarStrongColor = LunchBox;
    public static Color PasswordProgressBackgroundColor = Color.FromHex("#98D7E8");

    public static Color NavigationBackgroundColor = White;
    public static Color TableViewBackgroundColor = Paper;
    public readonly static Color DefaultSheetButtonTextColour = Blueprint;
    public readonly static Color DefaultSheetButtonBackgroundColour = White;

    public readonly static Color GraphicalActionSheetButtonEnabledTextColour = LunchBox;
    public readonly static Color GraphicalActionSheetButtonDisabledTextColour = Aluminium;
    public readonly static Color GraphicalActionSheetButtonBackgroundColour = White;

    public readonly static Color SeparatorColour = Aluminium;

    public readonly static Color JobTimerRunningColour = Laser;

    public static Color PastelGreen = Color.FromHex("#BBF6C4");
    public static Color Brick = Color.FromHex("#A17767");
    public static Color SentToAccountingBlue = Color.FromHex("#51c7d5");
    /// <summary>
    /// An empty string and any text that SKColor.TryParse rejects both give Transparent rather than
    /// an error.
    /// </summary>
    public static SKColor FromColorHexToSKColor(string colorHex)
    {
        if (string.IsNullOrEmpty(colorHex))
            return SKColors.Transparent;

        if (!SKColor.TryParse(colorHex, out var color))
            return SKColors.Transparent;

        return color;
    }

    /// <summary>
    /// This never returns null despite its nullable type. An unparseable hex ends up as the packed
    /// form of Transparent.
    /// </summary>
    public static int? FromColorHexToColorInt(string colorHex)
    {
        return FromSKColorToColorInt(FromColorHexToSKColor(colorHex));
    }

    public static int? FromSKColorToColorInt(SKColor color)
    {
        // Bytes are laid out alpha, red, green, blue, and BitConverter reads them in the machine's
        // byte order. On a little-endian machine, R=0x11, G=0x22, B=0x33, A=0xFF packs to
        // 0x332211FF. FromColorAsIntToSKColor reads the same layout back.
        var colorByteArray = new byte[4];
        colorByteArray[0] = Convert.ToByte(color.Alpha);
        colorByteArray[1] = Convert.ToByte(color.Red);
        colorByteArray[2] = Convert.ToByte(color.Green);
        colorByteArray[3] = Convert.ToByte(color.Blue);

        return BitConverter.ToInt32(colorByteArray, 0);
    }

    public static SKColor FromColorAsIntToSKColor(int? colorAsInt)
    {
        if (colorAsInt == null)
            return SKColors.Transparent;

        var colorByteArray = BitConverter.GetBytes((int)colorAsInt);
        return new SKColor(colorByteArray[1], colorByteArray[2], colorByteArray[3], colorByteArray[0]);
    }

    public static int? FromSKColorToColorIntProper(SKColor color)
    {
        // Blue, green, red and alpha read little-endian give the conventional 0xAARRGGBB value, so
        // the same colour packs to 0xFF112233, which is negative as an int. Values from this pair
        // cannot be mixed with the other pair's.
        var colorByteArray = new byte[4];
        colorByteArray[0] = Convert.ToByte(color.Blue);
        colorByteArray[1] = Convert.ToByte(color.Green);
        colorByteArray[2] = Convert.ToByte(color.Red);
        colorByteArray[3] = Convert.ToByte(color.Alpha);

        return BitConverter.ToInt32(colorByteArray, 0);
    }

    public static SKColor FromColorAsIntProperToSKColor(int? colorAsInt)
    {
        if (colorAsInt == null)
            return SKColors.Transparent;

        var colorByteArray = BitConverter.GetBytes((int)colorAsInt);
        // Unpacks the layout written by FromSKColorToColorIntProper, taking red from byte 2 and
        // alpha from byte 3.
        return new SKColor(colorByteArray[2], colorByteArray[1], colorByteArray[0], colorByteArray[3]);
    }

    public static byte[] CreateColorCircle(int width, int height, SKColor background)
    {
        var bitmap = new SKBitmap(width, height, false);
        var canvas = new SKCanvas(bitmap);
        // Clear with no colour leaves every pixel transparent, so only the oval is painted and the
        // rest of the PNG stays see-through.
        canvas.Clear();

        DrawInnerOval(bitmap, canvas, background);

        canvas.Save();

        var image = SKImage.FromBitmap(bitmap);
        return image.Encode(SKEncodedImageFormat.Png, 100).ToArray();
    }

    static void DrawInnerOval(SKBitmap bitmap, SKCanvas canvas, SKColor background)
    {
        var paint = new SKPaint { Color = background };
        // The oval fills the whole bitmap, so it is a circle only when width equals height.
        // Unequal sizes give an ellipse.
        var rect = new SKRect(0, 0, bitmap.Width, bitmap.Height);
        canvas.DrawOval(rect, paint);
    }
    #endregion
}
