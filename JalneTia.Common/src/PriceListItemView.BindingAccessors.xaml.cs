/*
 * Exposes the PriceListItemView's bound values as static accessor methods over a
 * PriceListItemViewModel, one small group per bound field. Each Get method walks from the view
 * model to the object that owns the value: the view model itself, its Product, or the product's
 * Supplier, ProductGroup, TaxRate or PurchaseTaxRate. It returns a tuple whose second item is true
 * only when every step on that path was non-null. Each Set method walks the same path and does
 * nothing when a step is null. The Source, Product and similar methods return the objects along
 * each path in order, starting from the view model, and they do no null checks past the root.
 */
using System.Windows.Input;
using JalneTia;
using JalneTia.Common;

namespace JalneTia;

public partial class PriceListItemView : MauiView<PriceListItemViewModel>
{
    /// <summary>
    /// Commands hang directly off the view model, so the only broken path is a null view model,
    /// which yields (null, false).
    /// </summary>
    private static (ICommand, bool) GetCancelCommand(PriceListItemViewModel viewModel)
    {
        return viewModel != null ? (viewModel.CancelCommand, true) : default;
    }

    /// <summary>
    /// Root of the command's path. Every *Source method in this class returns its argument
    /// unchanged, including a null view model.
    /// </summary>
    private static object CancelCommandSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// The flag separates a null view model, which gives (null, false), from a view model whose
    /// SaveCommand is itself null, which gives (null, true).
    /// </summary>
    private static (ICommand, bool) GetSaveCommand(PriceListItemViewModel viewModel)
    {
        return viewModel != null ? (viewModel.SaveCommand, true) : default;
    }

    private static object SaveCommandSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Example: a view model with Product null returns (null, false), while a product whose
    /// ProductCode is null returns (null, true). Only the flag tells the two apart.
    /// </summary>
    private static (string, bool) GetProductCode(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.ProductCode, true) : default;
    }

    /// <summary>
    /// The write is dropped without error when the view model or its Product is null, so a value
    /// set before Product is assigned is lost.
    /// </summary>
    private static void SetProductCode(PriceListItemViewModel viewModel, string value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.ProductCode = value;
        }
    }

    private static object ProductCodeSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Second link of the product path. Unlike the getter, it dereferences viewModel directly, so
    /// it throws NullReferenceException for a null view model. It returns null when Product is
    /// unset.
    /// </summary>
    private static object ProductCodeProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Reads the product's IsArchived flag. For a null view model or Product the result is (false,
    /// false), so a false first item alone does not mean the product is active.
    /// </summary>
    private static (bool, bool) GetProductCodeIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    /// <summary>
    /// Assigns the product's IsArchived. Every *IsArchived setter in this class writes this same
    /// flag, so a write through any of them changes what all the *IsArchived getters return.
    /// </summary>
    private static void SetProductCodeIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object ProductCodeIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object ProductCodeIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Reads the product's own Description. The group and tax rate descriptions further down follow
    /// longer paths.
    /// </summary>
    private static (string, bool) GetDescription(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.Description, true) : default;
    }

    /// <summary>
    /// No-op when the view model or Product is null, like the other product-level setters.
    /// </summary>
    private static void SetDescription(PriceListItemViewModel viewModel, string value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.Description = value;
        }
    }

    private static object DescriptionSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Throws for a null view model and returns null when Product is unset.
    /// </summary>
    private static object DescriptionProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Same product-level flag as GetProductCodeIsArchived, grouped under the Description field.
    /// </summary>
    private static (bool, bool) GetDescriptionIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetDescriptionIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object DescriptionIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object DescriptionIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Two nullable hops: returns (null, false) when the view model, its Product or the product's
    /// Supplier is null, and (SupplierName, true) otherwise.
    /// </summary>
    private static (string, bool) GetSupplierName(PriceListItemViewModel viewModel)
    {
        var supplier = viewModel?.Product?.Supplier;
        return supplier != null ? (supplier.SupplierName, true) : default;
    }

    /// <summary>
    /// A null Supplier drops the write. No Supplier object is created here.
    /// </summary>
    private static void SetSupplierName(PriceListItemViewModel viewModel, string value)
    {
        var supplier = viewModel?.Product?.Supplier;
        if (supplier != null)
        {
            supplier.SupplierName = value;
        }
    }

    private static object SupplierNameSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object SupplierNameProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Third link of the supplier path. It dereferences both viewModel and Product, so it throws
    /// when either is null. It returns null when only Supplier is missing.
    /// </summary>
    private static object SupplierNameSupplier(PriceListItemViewModel viewModel)
    {
        return viewModel.Product.Supplier;
    }

    /// <summary>
    /// Despite the Supplier prefix, this reads Product.IsArchived and not a flag on the supplier,
    /// so it resolves even when Supplier is null.
    /// </summary>
    private static (bool, bool) GetSupplierIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    /// <summary>
    /// Writes Product.IsArchived; the supplier object is not touched.
    /// </summary>
    private static void SetSupplierIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object SupplierIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object SupplierIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// UnitCost is a decimal. A broken path gives (0m, false), so a real zero cost can only be told
    /// apart by its true flag.
    /// </summary>
    private static (decimal, bool) GetUnitCost(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.UnitCost, true) : default;
    }

    /// <summary>
    /// The value is stored as given; no range or sign check is made here.
    /// </summary>
    private static void SetUnitCost(PriceListItemViewModel viewModel, decimal value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.UnitCost = value;
        }
    }

    private static object UnitCostSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object UnitCostProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Product-level archive flag again, read for the unit cost field.
    /// </summary>
    private static (bool, bool) GetUnitCostIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetUnitCostIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object UnitCostIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object UnitCostIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// PricingMethod is read as an int. A broken path returns (0, false), and a 0 with a false flag
    /// must not be taken as a chosen method.
    /// </summary>
    private static (int, bool) GetPricingMethod(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.PricingMethod, true) : default;
    }

    private static object PricingMethodSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object PricingMethodProduct(PriceListItemViewModel viewModel)
    {
        // Throws for a null view model and returns null when Product is unset.
        return viewModel.Product;
    }

    private static (bool, bool) GetPricingMethodIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetPricingMethodIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object PricingMethodIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object PricingMethodIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// A broken path gives (false, false), which differs from an explicitly tax-exclusive product,
    /// (false, true).
    /// </summary>
    private static (bool, bool) GetIsTaxInclusive(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsTaxInclusive, true) : default;
    }

    /// <summary>
    /// Skipped when Product is null, so the tax-inclusive choice is not kept anywhere until a
    /// product exists.
    /// </summary>
    private static void SetIsTaxInclusive(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsTaxInclusive = value;
        }
    }

    private static object IsTaxInclusiveSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object IsTaxInclusiveProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Same product-level IsArchived flag, under the tax-inclusive field.
    /// </summary>
    private static (bool, bool) GetTaxInclusiveIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetTaxInclusiveIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object TaxInclusiveIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object TaxInclusiveIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Reads the product's IsArchived. The prices collection itself comes from the view model in
    /// GetProductPrices and not from the product.
    /// </summary>
    private static (bool, bool) GetPricesIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetPricesIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object PricesIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object PricesIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// ProductPrices hangs off the view model rather than the product, so this path resolves even
    /// while Product is null. It returns the collection instance itself.
    /// </summary>
    private static (FastObservableCollection<ProductPriceEntity>, bool) GetProductPrices(PriceListItemViewModel viewModel)
    {
        return viewModel != null ? (viewModel.ProductPrices, true) : default;
    }

    private static object ProductPricesSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Uses the same view-model-level path for the pricing levels collection. The flag is false
    /// only when the view model is null.
    /// </summary>
    private static (FastObservableCollection<PriceGroupEntity>, bool) GetPricingLevels(PriceListItemViewModel viewModel)
    {
        return viewModel != null ? (viewModel.PricingLevels, true) : default;
    }

    private static object PricingLevelsSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Returns (null, false) when the view model or Product is null.
    /// </summary>
    private static (string, bool) GetUnitOfMeasure(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.UnitOfMeasure, true) : default;
    }

    /// <summary>
    /// No-op on a missing product, like the other product-level setters.
    /// </summary>
    private static void SetUnitOfMeasure(PriceListItemViewModel viewModel, string value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.UnitOfMeasure = value;
        }
    }

    private static object UnitOfMeasureSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object UnitOfMeasureProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Product-level IsArchived read for the unit of measure field.
    /// </summary>
    private static (bool, bool) GetUnitOfMeasureIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetUnitOfMeasureIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object UnitOfMeasureIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object UnitOfMeasureIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Returns the group's Description through Product.ProductGroup, and (null, false) when any of
    /// the three links is null.
    /// </summary>
    private static (string, bool) GetProductGroupDescription(PriceListItemViewModel viewModel)
    {
        var productGroup = viewModel?.Product?.ProductGroup;
        return productGroup != null ? (productGroup.Description, true) : default;
    }

    /// <summary>
    /// Writes onto the shared ProductGroup object and not onto the product, so every holder of that
    /// group sees the new description.
    /// </summary>
    private static void SetProductGroupDescription(PriceListItemViewModel viewModel, string value)
    {
        var productGroup = viewModel?.Product?.ProductGroup;
        if (productGroup != null)
        {
            productGroup.Description = value;
        }
    }

    private static object ProductGroupDescriptionSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object ProductGroupDescriptionProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Third link of the group path. It throws when the view model or Product is null and returns
    /// null when only ProductGroup is missing.
    /// </summary>
    private static object ProductGroupDescriptionGroup(PriceListItemViewModel viewModel)
    {
        return viewModel.Product.ProductGroup;
    }

    /// <summary>
    /// Reads Product.IsArchived, not a flag on the product group.
    /// </summary>
    private static (bool, bool) GetProductGroupIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetProductGroupIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object ProductGroupIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object ProductGroupIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Follows Product.TaxRate and returns (null, false) when the view model, Product or TaxRate is
    /// null.
    /// </summary>
    private static (string, bool) GetTaxRateDescription(PriceListItemViewModel viewModel)
    {
        var taxRate = viewModel?.Product?.TaxRate;
        return taxRate != null ? (taxRate.Description, true) : default;
    }

    /// <summary>
    /// Changes the Description on the TaxRate object the product points to, not on the product.
    /// </summary>
    private static void SetTaxRateDescription(PriceListItemViewModel viewModel, string value)
    {
        var taxRate = viewModel?.Product?.TaxRate;
        if (taxRate != null)
        {
            taxRate.Description = value;
        }
    }

    private static object TaxRateDescriptionSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object TaxRateDescriptionProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Throws when the view model or Product is null and returns null when only TaxRate is missing.
    /// </summary>
    private static object TaxRateDescriptionTaxRate(PriceListItemViewModel viewModel)
    {
        return viewModel.Product.TaxRate;
    }

    /// <summary>
    /// Product-level archive flag for the sales tax rate field.
    /// </summary>
    private static (bool, bool) GetTaxRateIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetTaxRateIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object TaxRateIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object TaxRateIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Follows Product.PurchaseTaxRate, a separate reference from Product.TaxRate, so the two
    /// descriptions can differ. If both properties point to one object, a write through either
    /// setter shows in both.
    /// </summary>
    private static (string, bool) GetPurchaseTaxRateDescription(PriceListItemViewModel viewModel)
    {
        var purchaseTaxRate = viewModel?.Product?.PurchaseTaxRate;
        return purchaseTaxRate != null ? (purchaseTaxRate.Description, true) : default;
    }

    private static void SetPurchaseTaxRateDescription(PriceListItemViewModel viewModel, string value)
    {
        var purchaseTaxRate = viewModel?.Product?.PurchaseTaxRate;
        if (purchaseTaxRate != null)
        {
            purchaseTaxRate.Description = value;
        }
    }

    private static object PurchaseTaxRateDescriptionSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object PurchaseTaxRateDescriptionProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Returns PurchaseTaxRate even though the name ends in TaxRate. It is the third link of the
    /// purchase path and throws when the view model or Product is null.
    /// </summary>
    private static object PurchaseTaxRateDescriptionTaxRate(PriceListItemViewModel viewModel)
    {
        return viewModel.Product.PurchaseTaxRate;
    }

    /// <summary>
    /// Product-level archive flag for the purchase tax rate field.
    /// </summary>
    private static (bool, bool) GetPurchaseTaxRateIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetPurchaseTaxRateIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object PurchaseTaxRateIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object PurchaseTaxRateIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Returns (null, false) when the view model or Product is null.
    /// </summary>
    private static (string, bool) GetAccountingCode(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.AccountingCode, true) : default;
    }

    /// <summary>
    /// Dropped without error when Product is null.
    /// </summary>
    private static void SetAccountingCode(PriceListItemViewModel viewModel, string value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.AccountingCode = value;
        }
    }

    private static object AccountingCodeSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object AccountingCodeProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// ShowAccounts is read from the view model, not the product, so it resolves while Product is
    /// null. A null view model gives (false, false).
    /// </summary>
    private static (bool, bool) GetAccountingCodeShowAccounts(PriceListItemViewModel viewModel)
    {
        return viewModel != null ? (viewModel.ShowAccounts, true) : default;
    }

    /// <summary>
    /// Root of the ShowAccounts path, which has no further links.
    /// </summary>
    private static object AccountingCodeShowAccountsSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Product-level archive flag for the accounting code field.
    /// </summary>
    private static (bool, bool) GetAccountingCodeIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetAccountingCodeIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object AccountingCodeIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object AccountingCodeIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Purchase counterpart of GetAccountingCode, kept in its own property on the product.
    /// </summary>
    private static (string, bool) GetPurchaseAccountingCode(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.PurchaseAccountingCode, true) : default;
    }

    /// <summary>
    /// Dropped without error when Product is null.
    /// </summary>
    private static void SetPurchaseAccountingCode(PriceListItemViewModel viewModel, string value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.PurchaseAccountingCode = value;
        }
    }

    private static object PurchaseAccountingCodeSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object PurchaseAccountingCodeProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Same view-model ShowAccounts value as GetAccountingCodeShowAccounts. Both read one property,
    /// so they always agree.
    /// </summary>
    private static (bool, bool) GetPurchaseAccountingCodeShowAccounts(PriceListItemViewModel viewModel)
    {
        return viewModel != null ? (viewModel.ShowAccounts, true) : default;
    }

    private static object PurchaseAccountingCodeShowAccountsSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Product-level archive flag for the purchase accounting code field.
    /// </summary>
    private static (bool, bool) GetPurchaseAccountingCodeIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    private static void SetPurchaseAccountingCodeIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object PurchaseAccountingCodeIsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    private static object PurchaseAccountingCodeIsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }

    /// <summary>
    /// Plain accessor for the product's IsArchived. Every other *IsArchived group in this class
    /// resolves to this same value.
    /// </summary>
    private static (bool, bool) GetIsArchived(PriceListItemViewModel viewModel)
    {
        var product = viewModel?.Product;
        return product != null ? (product.IsArchived, true) : default;
    }

    /// <summary>
    /// Sets the flag read by every *IsArchived getter above. Nothing happens when the view model or
    /// Product is null.
    /// </summary>
    private static void SetIsArchived(PriceListItemViewModel viewModel, bool value)
    {
        var product = viewModel?.Product;
        if (product != null)
        {
            product.IsArchived = value;
        }
    }

    private static object IsArchivedSource(PriceListItemViewModel viewModel)
    {
        return viewModel;
    }

    /// <summary>
    /// Throws for a null view model and returns null when Product is unset.
    /// </summary>
    private static object IsArchivedProduct(PriceListItemViewModel viewModel)
    {
        return viewModel.Product;
    }
}
