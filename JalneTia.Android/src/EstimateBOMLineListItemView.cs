/*
 * Displays one EstimateBOMLineEntity as a list row with an arrow accessory: the title shows
 * Description and the detail shows QuantityAndPriceCaption. OnBind and OnUnbind only set the
 * EstimateBOMLine property, and its setter rebuilds the row's bindings and raises a change
 * notification.
 */
using System;
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class EstimateBOMLineListItemView : ListMessageView
    {
        #region Public Properties

        private EstimateBOMLineEntity _estimateBOMLine;
        public EstimateBOMLineEntity EstimateBOMLine
        {
            get { return _estimateBOMLine; }
            set
            {
                // Setting the same instance again returns early, so the bindings are not rebuilt
                // and no change is raised.
                if (_estimateBOMLine == value)
                {
                    return;
                }

                _estimateBOMLine = value;

                // The old bindings are cleared first, so a recycled row stops following the entity
                // it showed before.
                LegacyBindings.Clear();

                if (value != null)
                {
                    LegacyBindings.Add("TitleText", value, "Description",
                        bindingMode: LegacyBindingMode.OneWay);
                    LegacyBindings.Add("DetailText", value, "QuantityAndPriceCaption",
                        bindingMode: LegacyBindingMode.OneWay);
                }

                RaisePropertyChanged();
            }
        }

        #endregion

        #region Initialization

        public EstimateBOMLineListItemView(Context context)
            : base(context)
        {
            Initialize();
        }

        public EstimateBOMLineListItemView(Context context, IAttributeSet attrs)
            : base(context, attrs)
        {
            Initialize();
        }

        protected EstimateBOMLineListItemView(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
            : base(javaReference, transfer)
        {
            Initialize();
        }

        public EstimateBOMLineListItemView(Context context, IAttributeSet attrs, int defStyle)
            : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        #endregion

        #region Binding

        protected override void OnBind(object item)
        {
            // The cast assumes the list supplies EstimateBOMLineEntity items; any other type
            // throws here.
            EstimateBOMLine = (EstimateBOMLineEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting null clears the bindings and releases the entity before the base class
            // unbinds.
            EstimateBOMLine = null;

            base.OnUnbind();
        }

        #endregion
    }
}
