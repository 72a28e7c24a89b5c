/*
 * A list row that shows a product group's description as its text, with an arrow accessory on the
 * right. The list calls OnBind with each item and OnUnbind when the row is released. Both go
 * through the ProductGroup setter, which clears and rebuilds the text binding, so a reused row
 * drops its previous group's binding.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace JalneTia
{
    public class ProductGroupListItemView : ListTextView
    {
        private ProductGroupEntity _productGroup;

        public ProductGroupEntity ProductGroup
        {
            get
            {
                return _productGroup;
            }
            set
            {
                // Assigning the same group again returns early, which keeps the existing binding
                // and skips the change notification.
                if (_productGroup == value)
                    return;
                _productGroup = value;
                // Clearing first drops the binding to the previous group. When the value is null
                // nothing is re-added, so the row keeps no link to any group.
                this.LegacyBindings.Clear();
                if (value != null)
                    this.LegacyBindings.Add("Text", value, nameof(ProductGroup.Description), LegacyBindingMode.OneWay, null, null);
                RaisePropertyChanged(nameof(ProductGroup));
            }
        }

        public ProductGroupListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public ProductGroupListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ProductGroupListItemView(System.IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            // Every constructor, including the one taking a Java handle, runs Initialize so the
            // arrow accessory is always set.
            Initialize();
        }

        public ProductGroupListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            ProductGroup = (ProductGroupEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null before the base unbind clears the bindings through the setter.
            ProductGroup = null;
            base.OnUnbind();
        }
    }
}
