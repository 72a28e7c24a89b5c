/*
 * A list row that shows a BOM's description. OnBind casts the supplied item to a BOM, and OnUnbind
 * sets it to null before the base unbind. Both paths go through the BOM setter, which drops any
 * earlier binding and binds Text one-way to the new BOM's Description when the BOM is not null.
 * The setter then raises a change notification for BOM.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
    public class BOMListItemView : ListTextView
    {
        private BOMEntity _bom;
        public BOMEntity BOM
        {
            get {
                return _bom;
            }
            set
            {
                // Reassigning the same BOM returns early, which avoids clearing and re-adding an
                // identical binding.
                if (_bom == value)
                {
                    return;
                }

                _bom = value;

                // Clearing first guarantees that the row is bound to at most one BOM. A null BOM
                // leaves the row with no binding.
                Bindings.Clear();

                if (value != null)
                {
                    Bindings.Add("Text", value, "Description", BindingMode.OneWay);
                }

                RaisePropertyChanged("BOM");
            }
        }

        public BOMListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public BOMListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected BOMListItemView (System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public BOMListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
        }

        protected override void OnBind(object item)
        {
            BOM = (BOMEntity)item;
        }

        protected override void OnUnbind()
        {
            BOM = null;

            base.OnUnbind();
        }
    }
}
