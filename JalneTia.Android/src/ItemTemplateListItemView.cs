/*
 * Shows one item template as a row in a list, with an arrow accessory and up to four lines of
 * detail text. The list passes each item to OnBind, and setting Template replaces the row's
 * bindings: TitleText follows the template's TemplateName and DetailText follows its Description,
 * both one way. OnUnbind sets Template to null, which drops those bindings before the base unbind
 * runs.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;
using Mellatra.Core;

namespace JalneTia
{
    /// <remarks />
    public class ItemTemplateListItemView : ListMessageView
    {
        private IItemTemplate _template;

        /// <remarks />
        public IItemTemplate Template
        {
            get
            {
                return _template;
            }
            set
            {
                // Skipping an unchanged value avoids rebuilding identical bindings and raising a
                // needless change notification.
                if (_template == value)
                    return;

                _template = value;
                // The previous template's bindings are cleared first so a recycled row stops
                // following the older item; with a null value the row is left with no bindings at
                // all.
                LegacyBindings.Clear();
                if (value is not null)
                {
                    LegacyBindings.Add("TitleText", value, nameof(IItemTemplate.TemplateName), LegacyBindingMode.OneWay);
                    LegacyBindings.Add("DetailText", value, nameof(IItemTemplate.Description), LegacyBindingMode.OneWay);
                }
                RaisePropertyChanged(nameof(Template));
            }
        }

        /// <remarks />
        public ItemTemplateListItemView(Context context) : base(context)
        {
            Initialize();
        }

        /// <remarks />
        public ItemTemplateListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <remarks />
        protected ItemTemplateListItemView(IntPtr javaReference, JniHandleOwnership transfer): base(javaReference, transfer)
        {
            Initialize();
        }

        /// <remarks />
        public ItemTemplateListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        /// <summary>
        /// Every constructor runs this, including the one used to wrap an existing Java object, so
        /// each row gets the same accessory and line limit.
        /// </summary>
        private void Initialize()
        {
            this.RightItemAccessoryType = ListItemAccessoryType.Arrow;
            this.DetailTextMaxLines = 4;
        }

        /// <remarks />
        protected override void OnBind(object item)
        {
            // A non-null item that does not implement IItemTemplate makes this cast throw.
            this.Template = (IItemTemplate)item;
        }

        protected override void OnUnbind()
        {
            this.Template = null;
            base.OnUnbind();
        }
    }
}
