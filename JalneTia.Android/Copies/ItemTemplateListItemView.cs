/*
 * Shows one item template as a list row. OnBind assigns the row's item to Template, whose setter
 * replaces the one-way bindings that copy TemplateName into the title and Description into the
 * detail text. OnUnbind sets Template to null before the base unbind runs, so a recycled row keeps
 * no bindings to its previous template.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class ItemTemplateListItemView : ListMessageView
    {
        private IItemTemplate _template;
        public IItemTemplate Template
        {
            get { return _template; }
            set
            {
                // If the same reference is assigned again, the current bindings are kept and no
                // change event is raised.
                if (_template == value)
                    return;

                _template = value;

                // The old bindings are dropped first so a reused row stops following the previous
                // template. With a null value the row is left with no bindings at all, but the
                // change event is still raised.
                Bindings.Clear();

                if (value != null)
                {
                    Bindings.Add(nameof(TitleText), value, "TemplateName", BindingMode.OneWay);
                    Bindings.Add(nameof(DetailText), value, "Description", BindingMode.OneWay);
                }

                RaisePropertyChanged("Template"); 
            }
        }

        #region Constructor
        public ItemTemplateListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public ItemTemplateListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected ItemTemplateListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public ItemTemplateListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
            DetailTextMaxLines = 4;
        }
        #endregion

        #region Override

        protected override void OnBind(object item)
        {
            Template = (IItemTemplate)item;
        }

        protected override void OnUnbind()
        {
            Template = null;

            base.OnUnbind();
        }
        #endregion
    }
}
