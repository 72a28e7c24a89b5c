/*
 * Shows one estimate template note as a list row. The row displays the note's author as title, its
 * description as subtitle, and its creation time as a friendly date in the count slot. OnBind
 * casts the list item and assigns EstimateTemplateNote. The setter replaces the bindings, and
 * OnUnbind nulls the property so the row stops tracking the note before the base unbind.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class EstimateTemplateNoteListItemView : ListMessageView
    {
        private EstimateTemplateNoteEntity _estimateTemplateNote;

        public EstimateTemplateNoteEntity EstimateTemplateNote
        {
            get
            {
                return _estimateTemplateNote;
            }

            set
            {
                // The same note assigned again is ignored, so no bindings are rebuilt and no
                // change notice is raised.
                if (_estimateTemplateNote == value)
                {
                    return;
                }

                _estimateTemplateNote = value;

                // Clearing first means a recycled row never keeps a binding to the note it showed
                // before. A null note leaves the row unbound.
                Bindings.Clear();

                if (value != null)
                {
                    Bindings.Add("TitleText", value, nameof(EstimateTemplateNoteEntity.CreatedBy), BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value, nameof(EstimateTemplateNoteEntity.Description), BindingMode.OneWay);
                    // CreatedOn is a date value, so it goes through DateTimeToStringTypeConverter
                    // with the FriendlyDate format to become the count text.
                    Bindings.Add("CountText", value, nameof(EstimateTemplateNoteEntity.CreatedOn), BindingMode.OneWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.FriendlyDate));
                }

                RaisePropertyChanged(nameof(EstimateTemplateNote));
            }
        }

        public EstimateTemplateNoteListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public EstimateTemplateNoteListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected EstimateTemplateNoteListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateTemplateNoteListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            
        }

        protected override void OnBind(object item)
        {
            // Any item that is not an EstimateTemplateNoteEntity makes this cast throw. A null
            // item simply clears the row.
            EstimateTemplateNote = (EstimateTemplateNoteEntity)item;
        }

        protected override void OnUnbind()
        {
            // Assigning null clears the note bindings before the base class unbinds.
            EstimateTemplateNote = null;

            base.OnUnbind();
        }
    }
}
