/*
 * List row for picking an invoice with a tick. Setting InvoiceSelection rebinds the row's title,
 * subtitle, detail, extra detail, count and tick to the selected invoice. The list drives this
 * through OnBind, which sets the property, and OnUnbind, which clears it. Every constructor gives
 * the row an arrow accessory.
 */
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class PartialInvoiceSelectionListItemView : ListTickMessageView
    {
        /// <summary>
        /// Backing field for InvoiceSelection.
        /// </summary>
        private ItemSelection<InvoiceEntity> _jobSelection;

        public ItemSelection<InvoiceEntity> InvoiceSelection
        {
            get { return _jobSelection; }
            set
            {
                // Assigning the same reference again skips rebinding and the change notification.
                if (_jobSelection == value)
                {
                    return;
                }
                _jobSelection = value;
                // Old bindings are removed before any new ones, so a null value leaves the row
                // unbound.
                LegacyBindings.Clear();

                if (value != null)
                {
                    // The text bindings are one-way from the invoice. The subtitle follows the
                    // path "Customer.CustomerName".
                    LegacyBindings.Add(nameof(TitleText), value.Item, nameof(InvoiceEntity.InvoiceNumberAndStatusCaption), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(SubTitleText), value.Item, nameof(InvoiceEntity.Customer) + "." + nameof(InvoiceEntity.Customer.CustomerName), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(DetailText), value.Item, nameof(InvoiceEntity.Description), LegacyBindingMode.OneWay);
                    LegacyBindings.Add(nameof(ExtraDetailText), value.Item, nameof(InvoiceEntity.InvoiceTypeDescription), LegacyBindingMode.OneWay);
                    // The copied amount is formatted as currency for the count text.
                    LegacyBindings.Add(nameof(CountText), value.Item, nameof(InvoiceEntity.AmountCopiedFromEstimate), LegacyBindingMode.OneWay, new CurrencyToStringTypeConverter());
                    // The tick binds to the selection wrapper, not the invoice, using the default
                    // binding mode.
                    LegacyBindings.Add("IsChecked", value, "IsSelected");
                }

                RaisePropertyChanged("Estimate");
            }
        }

        /// <summary>
        /// All four constructors call Initialize, so every creation path gets the arrow accessory.
        /// </summary>
        public PartialInvoiceSelectionListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        public PartialInvoiceSelectionListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// Used by the Android runtime to wrap an existing Java object.
        /// </summary>
        protected PartialInvoiceSelectionListItemView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public PartialInvoiceSelectionListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            // The cast throws if the list supplies anything other than an ItemSelection of
            // InvoiceEntity.
            InvoiceSelection = (ItemSelection<InvoiceEntity>)item;
        }

        protected override void OnUnbind()
        {
            // Clearing the selection drops its bindings before the base unbind runs.
            InvoiceSelection = null;
            base.OnUnbind();
        }
    }
}
