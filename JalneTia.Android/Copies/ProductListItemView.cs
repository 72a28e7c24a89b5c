/*
 * List row for one product: the product code is the title, the supplier's name the subtitle, and
 * the description with unit of measure the detail. The list calls OnBind with each item and
 * OnUnbind when the row is released. Both go through the Product setter, which rebuilds the row's
 * bindings.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace JalneTia
{
  public class ProductListItemView : ListMessageView
  {
    private ProductEntity _product;

    public ProductEntity Product
    {
      get => _product;
      set
      {
        // For the same product the bindings are kept and no change is raised.
        if (_product == value)
        {
          return;
        }

        _product = value;
        // Old bindings are cleared first so a reused row stops following the previous product.
        // With null the row is left with no bindings.
        Bindings.Clear();

        if (value != null)
        {
          Bindings.Add(nameof(TitleText), value, nameof(ProductEntity.ProductCode), BindingMode.OneWay);
          // This binding path reaches through Supplier to its name, giving
          // "Supplier.SupplierName".
          Bindings.Add(nameof(SubTitleText), value, $"{nameof(ProductEntity.Supplier)}.{nameof(SupplierEntity.SupplierName)}", BindingMode.OneWay);
          Bindings.Add(nameof(DetailText), value, nameof(ProductEntity.DescriptionAndUnitOfMeasure), BindingMode.OneWay);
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

    protected ProductListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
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
      this.Product = (ProductEntity)item;
    }

    protected override void OnUnbind()
    {
      this.Product = null;
      base.OnUnbind();
    }
  }
}
