/*
 * A list row view that shows an item template: OnBind hands the bound item to the Template setter,
 * which drops the old bindings, binds the new template and raises a change notice.
 */
using System;

using Android.App;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Android.Widget;

using JalneTia.Common;
namespace JalneTia
{
    public class TemplateListItemView : ListMessageView
    {
        public TemplateListItemView(Context context) : base(context)
        {
        }

        public TemplateListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
        }

        protected TemplateListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
        }

        public TemplateListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
        }

        private IItemTemplate _template;
        public IItemTemplate Template
        {
            get => _template;
            set
            {
                // Interfaces compare by reference, so rebinding the same instance leaves the
                // bindings alone and raises no notice.
                if (_template == value) return;
                _template = value;
                // Cleared first, so a null template leaves no bindings at all.
                LegacyBindings.Clear();
                if (value != null)
                {
                    LegacyBindings.Add("TitleText", value, "TemplateName", LegacyBindingMode.OneWay, null, null);
                }
                RaisePropertyChanged("Template");
            }
        }

        protected override void OnBind(object item)
        {
            // A non-null item that is not an IItemTemplate throws InvalidCastException; a null
            // item clears the template.
            Template = (IItemTemplate)item;
        }
    }
}
