/*
 * Shows one estimate template note attachment as a list row. The row displays its file name beside
 * an attachment icon, with an arrow on the right. OnBind casts the list item and assigns
 * EstimateTemplateNoteAttachment. The setter replaces the one-way file name binding. OnUnbind
 * assigns null so the row drops that binding before the base unbind.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class EstimateTemplateNoteAttachmentListItemView : ListTextView
    {
        private EstimateTemplateNoteAttachmentEntity _estimateTemplateNoteAttachment;

        public EstimateTemplateNoteAttachmentEntity EstimateTemplateNoteAttachment
        {
            get
            {
                return _estimateTemplateNoteAttachment;
            }

            set
            {
                // The same attachment assigned again is ignored, so no rebinding happens and no
                // change notice is raised.
                if (_estimateTemplateNoteAttachment == value)
                {
                    return;
                }

                _estimateTemplateNoteAttachment = value;

                // Any earlier binding is removed first. A null attachment leaves the row with no
                // text binding.
                Bindings.Clear();

                if (value != null)
                {
                    // FileName is the only field shown, bound one-way into the row's Text.
                    Bindings.Add("Text", value, nameof(EstimateTemplateNoteAttachmentEntity.FileName), BindingMode.OneWay);
                }
                
                RaisePropertyChanged(nameof(EstimateTemplateNoteAttachment));
            }
        }

        public EstimateTemplateNoteAttachmentListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public EstimateTemplateNoteAttachmentListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected EstimateTemplateNoteAttachmentListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateTemplateNoteAttachmentListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // The icon is loaded through ContextCompat.GetDrawable from the ic_attachment
            // resource. Every constructor sets it, along with the right arrow, so each attachment
            // row looks the same before any item is bound.
            LeftAccessoryImage = AndroidX.Core.Content.ContextCompat.GetDrawable(Context, Resource.Drawable.ic_attachment);

            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            // Items that are not EstimateTemplateNoteAttachmentEntity make this cast throw. A null
            // item clears the row.
            EstimateTemplateNoteAttachment = (EstimateTemplateNoteAttachmentEntity)item;
        }

        protected override void OnUnbind()
        {
            // Clearing the property removes the file name binding before the base class unbinds.
            EstimateTemplateNoteAttachment = null;

            base.OnUnbind();
        }
    }
}
