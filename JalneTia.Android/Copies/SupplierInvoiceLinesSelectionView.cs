/*
 * Checkable row for one supplier invoice line, showing its item code, description,
 * quantity-and-price caption and amount as currency. Tapping the row toggles IsChecked, which
 * swaps the right-hand image between a blue tick and an empty box. When the row is not clickable,
 * a grey empty box is shown whatever IsChecked holds.
 */
using Android.Content;
using AndroidX.Core.Content;

namespace JalneTia
{
    public class SupplierInvoiceLinesSelectionView : ListStatusView<SupplierInvoiceLineEntity>
    {
        #region Member Variables

        private bool _isChecked;

        #endregion

        #region Properties

        public bool IsChecked
        {
            get { return _isChecked; }
            set
            {
                // Setting the same value does nothing: the image is not reloaded and no change is
                // raised.
                if (_isChecked == value)
                    return;

                _isChecked = value;
                UpdateRightItemAccessoryType();
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Private Methods

        private void UpdateRightItemAccessoryType()
        {
            // IsClickable is read each time this runs, so the image follows the clickable state
            // only when IsChecked changes or the constructor calls it.
            if (IsClickable)
                RightAccessoryImage = ContextCompat.GetDrawable(Context, _isChecked ? Resource.Drawable.checked_blue : Resource.Drawable.checked_empty);
            else
                RightAccessoryImage = ContextCompat.GetDrawable(Context, Resource.Drawable.checked_empty_grey);
        }

        #endregion

        #region Overrides

        protected override void OnItemClick()
        {
            IsChecked = !IsChecked;
        }

        #endregion

        #region Constructors

        public SupplierInvoiceLinesSelectionView(Context context) : base(context)
        {
            // Sets the first image, an unchecked box or a grey one, before any binding runs.
            UpdateRightItemAccessoryType();
        }

        protected override void Bind(SupplierInvoiceLineEntity item)
        {
            // No mode is given for the TitleText binding, while the other three are OneWay.
            Bindings.Add("TitleText", item, "ItemCode");
            Bindings.Add("SubTitleText", item, "Description", BindingMode.OneWay);
            Bindings.Add("DetailText", item, "QuantityAndPriceCaption", BindingMode.OneWay);
            Bindings.Add("CountText", item, "Amount", BindingMode.OneWay, new CurrencyToStringTypeConverter());
        }

        #endregion
    }
}
