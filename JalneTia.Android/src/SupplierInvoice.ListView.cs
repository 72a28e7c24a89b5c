/*
 * Turns a supplier invoice line's copied-to-costs state into a small coloured dot for list
 * binding. Partially copied and fully copied lines each get their own colour, and every other
 * state gets a transparent dot. Before the lookup, Convert may force the state to NotCopied,
 * depending on the parent invoice that the supplied callback returns. Each icon is built once per
 * state and kept in a static cache that all converter instances share. Conversion runs one way
 * only.
 */
using System;
using System.Collections.Generic;
using JalneTia.Common;
using Color = Android.Graphics.Color;
using Context = Android.Content.Context;
using ShapeDrawable = Android.Graphics.Drawables.ShapeDrawable;
using Shapes = Android.Graphics.Drawables.Shapes;

namespace JalneTia
{
    public class SupplierInvoiceLinesCopiedToJobStatusConverter : ITypeConverter
    {
        private Context _context;
        private Func<SupplierInvoiceEntity> _getParentSupplierInvoiceFunc;
        /// <summary>
        /// The cache is static, so the first converter that draws a state supplies the drawable
        /// that every later instance returns for it.
        /// </summary>
        private static Dictionary<SupplierInvoiceCopiedToCostsState, Android.Graphics.Drawables.Drawable> _images =
            new Dictionary<SupplierInvoiceCopiedToCostsState, Android.Graphics.Drawables.Drawable>();

        public SupplierInvoiceLinesCopiedToJobStatusConverter(Context context, Func<SupplierInvoiceEntity> getParentSupplierInvoiceFunc)
        {
            _context = context;
            _getParentSupplierInvoiceFunc = getParentSupplierInvoiceFunc;
        }

        public object Convert(object value)
        {
            // The bound value must be a SupplierInvoiceCopiedToCostsState. A null or a value of
            // another type throws on this unboxing cast.
            var state = (SupplierInvoiceCopiedToCostsState)value;

            // If the callback is null or returns null, the override below is skipped and the
            // line's own state is used.
            var parentSupplierInvoice = _getParentSupplierInvoiceFunc?.Invoke();
            // Invoices created before the cutoff that never reached FullyCopied are always
            // shown as not linked, whatever the line's own state.
            if (
                parentSupplierInvoice != null
                && parentSupplierInvoice.CreatedOn < AppContext.Current.UTCDateTimeToDatabaseDateTime(new DateTime(2021, 3, 7, 18, 30, 0, DateTimeKind.Utc))
                && parentSupplierInvoice.CopiedToCost != SupplierInvoiceCopiedToCostsState.FullyCopied
            )
            {
                state = SupplierInvoiceCopiedToCostsState.NotCopied;
            }

            // The lookup uses the state after the override. For example, a FullyCopied line on an
            // old invoice that is only partially copied gets the shared NotCopied dot.
            if (!_images.TryGetValue(state, out var image))
            {
                image = CreateMessageIcon(state);
                _images.Add(state, image);
            }

            return image;
        }

        public object ConvertBack(object value)
        {
            // Writing a value back is not supported, and any attempt throws.
            throw new NotSupportedException();
        }

        private Android.Graphics.Drawables.Drawable CreateMessageIcon(SupplierInvoiceCopiedToCostsState state)
        {
            var shapeDrawable = new ShapeDrawable(new Shapes.OvalShape());

            // 14 dips are converted to pixels for the screen density and used for both intrinsic
            // width and height, so the oval draws as a circle.
            var size = _context.DipsToPixels(14);
            shapeDrawable.SetIntrinsicWidth(size);
            shapeDrawable.SetIntrinsicHeight(size);

            switch (state)
            {
                case SupplierInvoiceCopiedToCostsState.PartiallyCopied:
                    if (shapeDrawable.Paint != null)
                        shapeDrawable.Paint.Color = ColorHelper.Laser;

                    return shapeDrawable;

                case SupplierInvoiceCopiedToCostsState.FullyCopied:
                    if (shapeDrawable.Paint != null)
                        shapeDrawable.Paint.Color = ColorHelper.LunchBox;

                    return shapeDrawable;

                // NotCopied and any other state get an invisible dot, which keeps the row's layout
                // aligned.
                default:
                    if (shapeDrawable.Paint != null)
                        shapeDrawable.Paint.Color = Color.Transparent;

                    return shapeDrawable;
            }
        }
    }
}
