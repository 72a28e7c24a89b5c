/*
 * Displays one EstimateCopyToPurchaseOrderLine as a row with a tick. The row shows item code,
 * supplier name, description and quantity, all bound one-way, while the tick binds two-way to
 * IsSelected. The property setter rebuilds the bindings each time the row is bound to a different
 * line, and clears them on unbind.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class EstimateCopyToPurchaseOrderLineListItemView : ListTickMessageView
    {
        #region Public Properties

        private EstimateCopyToPurchaseOrderLine _estimateCopyToPurchaseOrderLine;
        public EstimateCopyToPurchaseOrderLine EstimateCopyToPurchaseOrderLine
        {
            get { return _estimateCopyToPurchaseOrderLine; }
            set
            {
                // Assigning the same instance again is a no-op, so bindings are not rebuilt for an
                // unchanged item.
                if (_estimateCopyToPurchaseOrderLine == value)
                {
                    return;
                }

                _estimateCopyToPurchaseOrderLine = value;

                // The bindings from the previous line are removed before new ones are added, so a
                // reused row cannot keep updating from an old item.
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add("TitleText", value, "ItemCode",
                        bindingMode: LegacyBindingMode.OneWay);

                    // The path goes through Supplier to its SupplierName, so the subtitle follows
                    // whichever supplier object the line holds.
                    LegacyBindings.Add("SubTitleText", value, "Supplier.SupplierName",
                        bindingMode: LegacyBindingMode.OneWay);

                    LegacyBindings.Add("DetailText", value, "Description",
                        bindingMode: LegacyBindingMode.OneWay);
                    // Quantity is a number, so the converter turns it into the string that
                    // CountText expects.
                    LegacyBindings.Add("CountText", value, "Quantity",
                        bindingMode: LegacyBindingMode.OneWay, converter: new QuantityToStringTypeConverter());

					// This is the only two-way binding on the row, so toggling the tick writes the
					// line's IsSelected, which marks whether the line is included in the copy.
					LegacyBindings.Add("IsChecked", value, "IsSelected", bindingMode: LegacyBindingMode.TwoWay);
                }

                RaisePropertyChanged();
            }
        }

        #endregion

        #region Initialization

        public EstimateCopyToPurchaseOrderLineListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        public EstimateCopyToPurchaseOrderLineListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected EstimateCopyToPurchaseOrderLineListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateCopyToPurchaseOrderLineListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor calls this, but it sets nothing for this row.
        /// </summary>
        private void Initialize()
        {
        }
        #endregion

        #region Binding

        protected override void OnBind(object item)
        {
            // The cast expects EstimateCopyToPurchaseOrderLine items and throws for any other
            // type.
            EstimateCopyToPurchaseOrderLine = (EstimateCopyToPurchaseOrderLine)item;
        }

        protected override void OnUnbind()
        {
            EstimateCopyToPurchaseOrderLine = null;

            base.OnUnbind();
        }
        #endregion
    }
}
