/*
 * Turns a bool copied-to-job flag into a small round coloured icon. Any value that is not a bool,
 * including null, is rejected with ArgumentOutOfRangeException, and converting back is not
 * supported. Icons are cached in a static dictionary keyed by the flag. At most two drawables
 * exist, and all converter instances share them.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics.Drawables.Shapes;
using Android.Graphics.Drawables;
using JalneTia.Common;


namespace JalneTia
{

  public class SupplierInvoiceLineCopiedToJobStatusConverter : ITypeConverter
  {
    public SupplierInvoiceLineCopiedToJobStatusConverter(Context context)
    {
      _context = context;
    }

    public object Convert(object value)
    {
      bool status;
      if (value is bool)
      {
        status = (bool)value;
      }
      else
      {
        throw new ArgumentOutOfRangeException("value");
      }

      Drawable image;
      // The cache is static, so the first converter to meet each flag value builds that icon with
      // its own context. Later instances reuse it.
      if (!_images.TryGetValue(status, out image))
      {
        image = CreateMessageIcon(status);
        _images.Add(status, image);
      }

      return image;
    }

    public object ConvertBack(object value)
    {
      throw new NotSupportedException();
    }

    private Drawable CreateMessageIcon(bool isCopied)
    {
      var shape = new ShapeDrawable(new OvalShape());
      // The icon is a 14 dp oval, sized in pixels for the context's density. It uses one colour
      // when copied and another when not.
      var pixels = _context.DipsToPixels(14);
      shape.SetIntrinsicWidth(pixels);
      shape.SetIntrinsicHeight(pixels);

      if (shape.Paint != null)
      {
        shape.Paint.Color = isCopied ? ColorHelper.LunchBox : ColorHelper.Laser;
      }

      return shape;
    }

    private static Dictionary<bool, Drawable> _images = new Dictionary<bool, Drawable>();

    private Context _context;
  }
}
