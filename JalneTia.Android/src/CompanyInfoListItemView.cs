/*
 * Shows a company's name as a list row. Binding a CompanyInfo item wires the row's Text to that
 * item's CompanyName, and unbinding sets the item to null, which removes the binding.
 */
using System;
using Android.Content;
using Android.Util;
using Android.Runtime;
using JalneTia;
using JalneTia.Common.Application.Company.Models;


namespace JalneTia
{
    public class CompanyInfoListItemView : ListTextView
    {
        private CompanyInfo _companyInfo;
        
        public CompanyInfo CompanyInfo
        {
            get => _companyInfo;
            // Setting the same instance again does nothing. Otherwise the old bindings are cleared
            // first, so the row never follows two companies at once, and null leaves the row
            // unbound.
            set
            {
                if (_companyInfo == value)
                    return;
                _companyInfo = value;

                LegacyBindings.Clear();
                if (value != null)
                {
                    LegacyBindings.Add(nameof(Text), value, nameof(value.CompanyName), mode: LegacyBindingMode.FromSource);
                }

                RaisePropertyChanged(nameof(CompanyInfo));
            }
        }

        public CompanyInfoListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public CompanyInfoListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        /// <summary>
        /// The Android runtime uses this constructor when it wraps an existing Java object.
        /// </summary>
        protected CompanyInfoListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public CompanyInfoListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            CompanyInfo = (CompanyInfo)item;
        }

        /// <summary>
        /// Clears the company binding before the base unbind runs.
        /// </summary>
        protected override void OnUnbind()
        {
            CompanyInfo = null;
            base.OnUnbind();
        }
    }
}
