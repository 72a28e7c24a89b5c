/*
 * Shows one purchase order note attachment as a list row, with a file icon on the left, an arrow
 * on the right, and text bound one-way to the attachment's FileName. The list calls OnBind with
 * each row's item, and that call goes through the PurchaseOrderNoteAttachment setter, which
 * rebuilds the binding. OnUnbind clears the binding by setting null before the base class unbinds.
 */
using System;
using Android.Graphics;
using Android.Runtime;
using Android.Content;
using Android.Util;
using Radix.Controls;
using Radix.Controls.Fluent.Binding;
using Radix.Controls.Fluent;

namespace JalneTia
{
    /// <summary>
    /// Represents the simple list view item view for a purchase order note attachment.
    /// </summary>
    public class PurchaseOrderNoteAttachmentListItemView : ListTextView
    {
        #region PurchaseOrderNoteAttachment Property

        private PurchaseOrderNoteAttachmentEntity _purchaseOrderNoteAttachment;

        /// <summary>
        /// Gets or sets the binded purchase order note attachment.
        /// </summary>
        public PurchaseOrderNoteAttachmentEntity PurchaseOrderNoteAttachment
        {
            get
            {
                return _purchaseOrderNoteAttachment;
            }
            set
            {
                // Assigning the same entity again returns early, so the binding is not rebuilt and
                // no change is raised.
                if (_purchaseOrderNoteAttachment == value)
                    return;

                _purchaseOrderNoteAttachment = value;

                // Old bindings are dropped first so a recycled row stops tracking its previous
                // attachment. With a null value the row is left with no bindings at all.
                Bindings.Clear();

                if (value != null)
                {
                    Bindings.Add(
                        "Text",
                        value,
                        "FileName",
                        Radix.Data.BindingMode.OneWay
                    );
                }

                RaisePropertyChanged(nameof(PurchaseOrderNoteAttachment));
            }
        }

        #endregion

        #region Constructors

        public PurchaseOrderNoteAttachmentListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public PurchaseOrderNoteAttachmentListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected PurchaseOrderNoteAttachmentListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public PurchaseOrderNoteAttachmentListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor calls this, including the JNI one, so rows inflated from layout or
        /// created by the runtime get the same accessories.
        /// </summary>
        private void Initialize()
        {
            LeftAccessoryImage = Context.Resources.GetDrawable(Resource.Drawable.ic_file_navigation);
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        #endregion

        #region List Item Bindings

        protected override void OnBind(object item)
        {
            // The cast throws if the list supplies an item of another type. A null item passes
            // through and clears the bindings.
            PurchaseOrderNoteAttachment = (PurchaseOrderNoteAttachmentEntity)item;
        }

        protected override void OnUnbind()
        {
            // Clearing the attachment first removes the text binding before the base class does
            // its own unbinding.
            PurchaseOrderNoteAttachment = null;
            base.OnUnbind();
        }

        #endregion
    }
}
