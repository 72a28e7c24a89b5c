/*
 * A list row for a product with three bound lines: the product code as title, the supplier's name
 * as subtitle, and the description with unit of measure as detail. OnBind and OnUnbind both go
 * through the Product setter. The setter clears and rebuilds the bindings, so a reused row never
 * keeps bindings to a previous product.
 */
using System;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class ProductListItemView : ListMessageView
    {
        private ProductEntity _product;

        public ProductEntity Product
        {
            get
            {
                return _product;
            }
            set
            {
                // Assigning the same product again returns early, keeping the bindings and
                // skipping the change notification.
                if (_product == value)
                    return;
                _product = value;
                // Clearing first removes the previous product's three bindings. A null value
                // leaves the row with none.
                this.LegacyBindings.Clear();
                if (value != null)
                {
                    this.LegacyBindings.Add("TitleText", value, nameof(Product.ProductCode), LegacyBindingMode.OneWay, null, null);
                    // A dotted path reaches the name on the product's Supplier object, since the
                    // value sits on a nested object rather than on the product itself.
                    this.LegacyBindings.Add("SubTitleText", value, "Supplier.SupplierName", LegacyBindingMode.OneWay, null, null);
                    this.LegacyBindings.Add("DetailText", value, nameof(Product.DescriptionAndUnitOfMeasure), LegacyBindingMode.OneWay, null, null);
                }
                RaisePropertyChanged(nameof(Product));
            }
        }

        public ProductListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public ProductListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ProductListItemView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ProductListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            Product = (ProductEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null before the base unbind clears the bindings through the setter.
            Product = null;
            base.OnUnbind();
        }
    }
}
