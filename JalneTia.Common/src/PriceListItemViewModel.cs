/*
 * Edits a product and its prices per price group in a slide-in detail view, and gives the caller a
 * bool once the view closes. The constructor fills the active price groups, reconciles the
 * product's price rows against them, and subscribes to product changes. DismissViewAsync removes
 * that subscription again. Save and cancel act on the dirty entities related to the product
 * through ProductId, either submitting them as one set or reverting them. The picker methods open
 * selectable lists and write the choice back onto the product.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using CommunityToolkit.Mvvm.Input;

namespace JalneTia
{
    public class PriceListItemViewModel : ViewModel
    {
        #region Constructors
        public PriceListItemViewModel(IWorkspace workspace, ProductEntity product)
            : base(workspace)
        {
            if (product == null)
            {
                throw new ArgumentNullException(nameof(product));
            }

            Product = product;
            SaveCommand = new AsyncRelayCommand(Save);
            CancelCommand = new AsyncRelayCommand(() => DismissViewAsync(false));

            // PricingLevels must be filled before PopulateProductPrices runs, because that method
            // creates a price row for each level the product has no price for.
            PricingLevels.Fill(MellatraDomainContext.Default.ActivePriceGroups);
            PopulateProductPrices();

            Product.PropertyChanged += ProductOnPropertyChanged;
        }
        #endregion

        #region Properties
        public override bool IsDetailView => true;

        public ProductEntity Product { get; }
        
        public bool ShowAccounts => AccountingSoftwareManager.ShouldShowProductAccountCodes();

        public ICommand SaveCommand { get; }
        public ICommand CancelCommand { get; }
        #endregion
        
        public FastObservableCollection<PriceGroupEntity> PricingLevels { get; } = new FastObservableCollection<PriceGroupEntity>();
        public FastObservableCollection<ProductPriceEntity> ProductPrices { get; } = new FastObservableCollection<ProductPriceEntity>();

        public List<PricingMethodEntity> PricingMethods { get; } = PricingMethod.PricingMethods;

        /// <summary>
        /// Built once, when the view model is constructed, as a new list copied from the context's
        /// active tax rates.
        /// </summary>
        public List<TaxRateEntity> ActiveTaxRates { get; } = MellatraDomainContext.Default.ActiveTaxRates.ToList();

        /// <summary>
        /// Holds the animation used when the view closes after a save; ShowDetailView sets it on
        /// each call.
        /// </summary>
        private TransitionAnimation _popAnimation = TransitionAnimation.Slide;
      
        private void ProductOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Changes to tax inclusion, tax rate or unit cost take the levels out and put them back,
            // so their rows are made again with the new prices (a Reset alone keeps each level's row).
            if (e.PropertyName is nameof(Product.IsTaxInclusive) or nameof(Product.TaxRate) or nameof(Product.UnitCost))
            {
                // The levels are copied first, because Clear would otherwise empty the very
                // collection that is being added back.
                var levels = PricingLevels.ToList();
                PricingLevels.Clear();
                PricingLevels.AddRange(levels);
            }
        }

        #region Methods
        private async Task Save()
        {
            if (Validator.Validate(Product))
            {
                // Per-group prices are kept only when the pricing method is MarkupAmount; any other
                // method deletes them before submit.
                if (Product.PricingMethod != ProductPricingMethod.MarkupAmount)
                {
                    MellatraDomainContext.Default.ProductPrices.RemoveAll(Product.ProductPrices.ToList());
                }
                
                // Gathers the dirty entities related to the product through
                // ProductPriceEntity.ProductId, so changed price rows go into the same submit.
                var relatedDirtyEntities = MellatraDomainContext.Default.GetRelatedDirtyEntities(Product, nameof(ProductPriceEntity.ProductId));
                
                // If the submit fails, the view stays open and the caller keeps waiting.
                if (await MellatraDomainContext.Default.SubmitChanges(relatedDirtyEntities))
                {
                    await DismissViewAsync(true);
                }
            }
        }

        private void PopulateProductPrices()
        {
            // Prices that belong to archived price groups are removed from the context before
            // missing rows are added.
            if (Product.ProductPrices != null)
            {
                var itemsToRemove = (from pp in Product.ProductPrices
                                     join pg in MellatraDomainContext.Default.PriceGroups on pp.PriceGroupId equals pg.Id
                                     where pg.IsArchived
                                     select pp).ToList();

                MellatraDomainContext.Default.ProductPrices.RemoveAll(itemsToRemove);
            }

            // Adds a zero-priced row for each active level the product has no price for. For
            // example, with levels A, B and C and existing prices for A and C, one row for B with
            // UnitPrice 0 is added. The query is deferred and runs when AddAll enumerates it.
            var newProductPrices = from pl in PricingLevels
                                   where Product.ProductPrices.All(pp => pp.PriceGroupId != pl.Id)
                                   select new ProductPriceEntity
                                   {
                                       Id = Guid.NewGuid(),
                                       ProductId = Product.Id,
                                       PriceGroupId = pl.Id,
                                       UnitPrice = 0m
                                   };

            MellatraDomainContext.Default.ProductPrices.AddAll(newProductPrices);
            // Filled after the removals and additions, so the bound list reflects both.
            ProductPrices.Fill(Product.ProductPrices);
        }

        /// <summary>
        /// The caller does not await this async void method; the product group is replaced by
        /// whatever FindCategory returns.
        /// </summary>
        public async void FindCategory()
        {
            var viewModel = new SearchForCategoryViewModel(Workspace);
            Product.ProductGroup = await viewModel.FindCategory(Product.ProductGroup);
        }

        public async void FindSupplier()
        {
            var viewModel = new SearchForSupplierViewModel(Workspace);
            Product.Supplier = await viewModel.FindSupplier(Product.Supplier);
        }

        public void SelectSalesTaxRate()
        {
            var viewmodel = new SelectableListViewModel(Workspace);
            viewmodel.Caption = AppStrings.SalesTaxRate;
            viewmodel.DisplayNameReference = nameof(TaxRateEntity.Description);
            viewmodel.HasAddOption = false;
            // The current rate is passed as the preselection. The callback takes the first
            // selected entity, or null when nothing is selected.
            viewmodel.SelectItem(MellatraDomainContext.Default.ActiveTaxRates, new List<Entity> { Product.TaxRate },
                selectedEntities =>
                {
                    Product.TaxRate = (TaxRateEntity)selectedEntities.FirstOrDefault();
                });
        }

        public void SelectPurchaseTaxRate()
        {
            var viewmodel = new SelectableListViewModel(Workspace);
            viewmodel.Caption = AppStrings.PurchasesTaxRate;
            viewmodel.DisplayNameReference = nameof(TaxRateEntity.Description);
            viewmodel.HasAddOption = false;
            viewmodel.SelectItem(MellatraDomainContext.Default.ActiveTaxRates, new List<Entity> { Product.PurchaseTaxRate },
                selectedEntities =>
                {
                    Product.PurchaseTaxRate = (TaxRateEntity)selectedEntities.FirstOrDefault();
                });
        }
        
        public void SelectPricingMethod()
        {
            var viewmodel = new SelectableListViewModel(Workspace);
            viewmodel.Caption = AppStrings.PricingMethod;
            viewmodel.DisplayNameReference = nameof(PricingMethodEntity.Description);
            viewmodel.HasAddOption = false;
            // Preselects the method whose Id equals the product's PricingMethod; if none matches,
            // the list holds a single null.
            viewmodel.SelectItem(PricingMethods, new List<Entity> { PricingMethods.FirstOrDefault(pm => pm.Id == Product.PricingMethod) },
                selectedEntities =>
                {
                    // The selected Key is converted to the int method, and a null selection gives
                    // 0. PricingLevels is then told to refresh so its rows redraw for the new
                    // method.
                    Product.PricingMethod = Convert.ToInt32(selectedEntities.FirstOrDefault()?.Key);
                    PricingLevels.RaiseCollectionChanged();
                });
        }
        #endregion

        #region User Operations
        private TaskCompletionSource<bool> _tcs;

        public async Task<bool> ShowDetailView(TransitionAnimation popAnimation = TransitionAnimation.Slide)
        {
            // Stored for DismissViewAsync, which uses it only when closing after a save.
            _popAnimation = popAnimation;
            _tcs = new TaskCompletionSource<bool>();

            await OpenViewAsync(TransitionAnimation.Slide);

            return await _tcs.Task;
        }
        
        /// <summary>
        /// Fire-and-forget wrapper for callers that cannot await.
        /// </summary>
        public async void DismissView(bool save = false) => await DismissViewAsync(save);
        
        public async Task DismissViewAsync(bool save = false)
        {
            if (!save)
            {
                MellatraDomainContext.Default.RevertEntities(MellatraDomainContext.Default.GetRelatedDirtyEntities(Product, nameof(ProductPriceEntity.ProductId)));
            }

            Product.PropertyChanged -= ProductOnPropertyChanged;

            // A save closes with the caller's chosen animation, while a cancel always slides.
            var transitionAnimation = save ? _popAnimation : TransitionAnimation.Slide;
            await CloseViewAsync(transitionAnimation);

            // The result is set only after the close animation has finished, so the awaiting
            // caller resumes with the view already closed.
            _tcs?.TrySetResult(save);
        }
        #endregion
    }
}
