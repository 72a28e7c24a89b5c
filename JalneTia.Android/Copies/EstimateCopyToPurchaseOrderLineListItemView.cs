/*
 * A list row that displays one EstimateCopyToPurchaseOrderLine. When the list binds a row, OnBind
 * assigns the property. The property setter drops any old bindings, then binds item code, supplier
 * name, description, formatted quantity and the tick to the new line. OnUnbind sets the property
 * to null, which leaves the row unbound before the base unbind runs. The tick binding is TwoWay,
 * so ticking a row writes IsSelected back to the line object.
 */
using System;

namespace JalneTia
{
    public class EstimateCopyToPurchaseOrderLineListItemView : ListTickMessageView
    {
        private EstimateCopyToPurchaseOrderLine _estimateCopyToPurchaseOrderLine;        
        public EstimateCopyToPurchaseOrderLine EstimateCopyToPurchaseOrderLine
        {
            get { return this._estimateCopyToPurchaseOrderLine; }
            set
            {
                // Assigning the line the row already holds does nothing, so no bindings are
                // rebuilt and no change notification is raised.
                if (this._estimateCopyToPurchaseOrderLine == value)
                {
                    return;
                }
                this._estimateCopyToPurchaseOrderLine = value;
                // Clearing first stops a recycled row from tracking its previous line. A null
                // value leaves the row with no bindings at all.
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("TitleText", value, "ItemCode", System.ComponentModel.BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value, "Supplier.SupplierName", System.ComponentModel.BindingMode.OneWay);
                    Bindings.Add("DetailText", value, "Description", System.ComponentModel.BindingMode.OneWay);
                    // Quantity is turned into text through QuantityToStringTypeConverter, one way.
                    Bindings.Add("CountText", value, "Quantity", System.ComponentModel.BindingMode.OneWay, new QuantityToStringTypeConverter());
                    // IsChecked is the only TwoWay binding here, so the user's tick is the row's
                    // only write back to the line.
                    Bindings.Add("IsChecked", value, "IsSelected", System.ComponentModel.BindingMode.TwoWay);
                }
                // The notification is also raised when the line is cleared to null.
                RaisePropertyChanged("EstimateCopyToPurchaseOrderLine");
            }
        }

        public EstimateCopyToPurchaseOrderLineListItemView(Android.Content.Context context) : base(context)
        {
            Initialize();
        }

        public EstimateCopyToPurchaseOrderLineListItemView(Android.Content.Context context, Android.Util.IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected EstimateCopyToPurchaseOrderLineListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateCopyToPurchaseOrderLineListItemView(Android.Content.Context context, Android.Util.IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        } 

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            // A direct cast, so an item of any other type throws InvalidCastException. A null item
            // leaves the row unbound.
            this.EstimateCopyToPurchaseOrderLine = (EstimateCopyToPurchaseOrderLine)item;            
        }

        protected override void OnUnbind()
        {
            // Setting the property to null clears this row's bindings before base.OnUnbind runs.
            this.EstimateCopyToPurchaseOrderLine = null;

            base.OnUnbind();
        }
    }
}
