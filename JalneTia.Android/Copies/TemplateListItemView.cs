/*
 * Displays one template as a list row whose title follows the template's TemplateName. The list
 * calls OnBind with each row's item, which passes through the Template setter and rebuilds the
 * row's single binding.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using JalneTia.Framework;

namespace JalneTia
{
    public class TemplateListItemView : ListMessageView
    {

        private IItemTemplate _template;
        public IItemTemplate Template
        {
            get
            {
                return _template;
            }
            set
            {
                // Assigning the same reference again does nothing, so no bindings are cleared and
                // no change is raised.
                if (_template == value) return;
                _template = value;
                // Clearing first drops the binding to the previous template, so the row stops
                // following its name. A null value leaves the row with no binding.
                Bindings.Clear();
                if (value != null)
                {
                    Bindings.Add("TitleText", value, "TemplateName", BindingMode.OneWay);
                }
                RaisePropertyChanged(nameof(Template));
            }
        }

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


        protected override void OnBind(object item)
        {
            // A non-null item that does not implement IItemTemplate throws InvalidCastException
            // here. A null item passes through and clears the row.
            Template = (IItemTemplate)item;
        }
    }
}
