/*
 * Shows one purchase-order note as a list row. The title is the author, the subtitle the
 * description, and the count text the creation date as a short date. OnBind and OnUnbind set the
 * PurchaseOrderNote property. Its setter clears the old one-way bindings, adds new ones when the
 * note is not null, and then raises a property change.
 */
using System;
using Android.Content;
using Android.Util;
using JalneTia.Common.Entities;
using JalneTia.Common.Localization;
using JalneTia.Common.Utils;

namespace JalneTia
{
    public class PurchaseOrderNoteListItemView : ListMessageView
    {
        private PurchaseOrderNoteEntity _purchaseOrderNote;
        public PurchaseOrderNoteEntity PurchaseOrderNote
        {
            get => _purchaseOrderNote;
            set
            {
                // Assigning the same note does nothing, so its bindings are not rebuilt.
                if (_purchaseOrderNote == value)
                    return;

                _purchaseOrderNote = value;
                // Clearing first stops a reused row from still tracking the previous note.
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("TitleText", value, nameof(PurchaseOrderNoteEntity.CreatedBy), BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value, nameof(PurchaseOrderNoteEntity.Description), BindingMode.OneWay);
                    Bindings.Add("CountText", value, nameof(PurchaseOrderNoteEntity.CreatedOn), BindingMode.OneWay, new DateTimeToStringTypeConverter(DateTimeFormat.ShortDate));
                }
                RaisePropertyChanged(nameof(PurchaseOrderNote));
            }
        }

        public PurchaseOrderNoteListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public PurchaseOrderNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected PurchaseOrderNoteListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public PurchaseOrderNoteListItemView (Context context, IAttributeSet attrs, int defStyle) : base (context, attrs, defStyle) {
            Initialize ();
        }

        private void Initialize ()
        {
        }

        protected override void OnBind(object item)
        {
            // The item must be a PurchaseOrderNoteEntity, or the cast throws.
            PurchaseOrderNote = (PurchaseOrderNoteEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null drops the bindings before the base class finishes unbinding.
            PurchaseOrderNote = null;
            base.OnUnbind();
        }
    }
}
