/*
 * Wraps either an estimate line or one of its component lines as a selectable row, and reads
 * supplier, item code, description and quantity from whichever one it holds.
 */
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class EstimateCopyToPurchaseOrderLine : ObservableObject
    {
        public EstimateLineEntity EstimateLine { get; private set; }
        public EstimateBOMLineEntity EstimateBOMLine { get; private set; }

        private bool _isSelected;

        public bool IsSelected
        {
            get
            {
                return _isSelected;
            }
            set
            {
                SetProperty(ref _isSelected, value);
            }
        }


        /// <summary>
        /// The supplier comes from the row's product, so rows without a product return null.
        /// </summary>
        public SupplierEntity Supplier
        {
            get
            {
                ProductEntity product = null;
                if (EstimateLine != null)
                {
                    product = EstimateLine.Product;
                }
                else
                {
                    product = EstimateBOMLine.Product;
                }

                if (product != null)
                {
                    return product.Supplier;
                }

                return null;
            }
        }

        public string ItemCode
        {
            get
            {
                if (EstimateLine != null)
                {
                    return EstimateLine.ItemCode;
                }
                return EstimateBOMLine.ItemCode;
            }
        }

        public string Description
        {
            get
            {
                if (EstimateLine != null)
                {
                    return EstimateLine.Description;
                }
                return EstimateBOMLine.Description;
            }
        }

        public decimal Quantity
        {
            get
            {
                if (EstimateLine != null)
                {
                    return EstimateLine.Quantity;
                }
                // A component's quantity is per unit of its parent line, so the two are
                // multiplied: a parent quantity of 4 and a component quantity of 2.5 give 10.
                return EstimateBOMLine.EstimateLine.Quantity * EstimateBOMLine.Quantity;
            }
        }

        public EstimateCopyToPurchaseOrderLine(Entity entity)
        {
            // Both as-casts run, so exactly one property is set when an estimate line or a
            // component line is passed; the getters read EstimateBOMLine whenever EstimateLine is
            // null.
            EstimateLine = entity as EstimateLineEntity;
            EstimateBOMLine = entity as EstimateBOMLineEntity;
        }
    }
}
