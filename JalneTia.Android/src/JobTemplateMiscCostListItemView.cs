/*
 * Shows one job template miscellaneous cost as a list row. The section calls OnBind with the
 * entity, which sets JobTemplateMiscCost, and that setter binds the row's subtitle, detail and
 * count texts to the entity's CreatedOn, Description and Quantity. OnUnbind sets the property to
 * null, which drops those bindings before the base class unbinds.
 */
using System;
using Android.Content;
using Android.Runtime;
using Android.Util;

namespace JalneTia
{
    public class JobTemplateMiscCostListItemView : ListMessageView
    {
        private JobTemplateMiscCostEntity _jobTemplateMiscCost;

        public JobTemplateMiscCostEntity JobTemplateMiscCost
        {
            get => _jobTemplateMiscCost;
            // Assigning the same entity again does nothing. Otherwise the old bindings are cleared
            // first, so a reused row never keeps updates from its previous entity, and a null
            // value leaves the row unbound.
            set
            {
                if (_jobTemplateMiscCost == value)
                    return;

                _jobTemplateMiscCost = value;
                LegacyBindings.Clear();

                if (value != null)
                {
                    TitleText = " ";
                    LegacyBindings.Add("SubTitleText", value, "CreatedOn", LegacyBindingMode.OneWay, converter: new DateTimeToStringTypeConverter(DateTimeFormat.RelativeVeryShort));
                    LegacyBindings.Add("DetailText", value, "Description", LegacyBindingMode.OneWay);
                    LegacyBindings.Add("CountText", value, "Quantity", LegacyBindingMode.OneWay, converter: new QuantityToStringTypeConverter());

                    // When a left accessory exists, it is narrowed to 25 density-independent
                    // pixels, converted for the current screen.
                    if(LeftAccessoryView != null)
                        LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                }

                RaisePropertyChanged(nameof(JobTemplateMiscCost));
            }
        }

        #region Constructors

        /// <summary>
        /// All four constructors call Initialize, so the arrow accessory is set however the view is
        /// created, including through the JNI handle constructor that Android uses when wrapping an
        /// existing Java object.
        /// </summary>
        public JobTemplateMiscCostListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        public JobTemplateMiscCostListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected JobTemplateMiscCostListItemView(IntPtr javaReference, JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public JobTemplateMiscCostListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        #endregion

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            // A non-null item that is not a JobTemplateMiscCostEntity throws an
            // InvalidCastException here.
            JobTemplateMiscCost = (JobTemplateMiscCostEntity)item;
        }

        protected override void OnUnbind()
        {
            JobTemplateMiscCost = null;
            base.OnUnbind();
        }
    }
}
