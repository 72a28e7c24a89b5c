/*
 * A list row that shows a BOM group's description, with an arrow accessory that every constructor
 * sets through Initialize. OnBind casts the supplied item to a BOM group and OnUnbind clears it
 * before running the base unbind. Both go through the BOMGroup setter, which keeps the row's
 * single binding in step with the current group.
 */
using Android.Content;
using Android.Util;
using Android.Widget;

namespace JalneTia
{
    public class BOMGroupListItemView : ListTextView
    {
        private BOMGroupEntity _bomGroup;
        public BOMGroupEntity BOMGroup
        {
            get {
                return _bomGroup;
            }
            set
            {
                // Assigning the group already held does nothing, so the bindings are not rebuilt
                // and no change notification fires.
                if (_bomGroup == value)
                {
                    return;
                }

                _bomGroup = value;

                // Bindings to the previous group are removed first, so the row never follows two
                // groups. After a null assignment it follows none.
                Bindings.Clear();

                if (value != null)
                {
                    // One-way: the row's Text follows the group's Description and never writes
                    // back to it.
                    Bindings.Add("Text", value, "Description", BindingMode.OneWay);
                }

                RaisePropertyChanged("BOMGroup");
            }
        }

        public BOMGroupListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public BOMGroupListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected BOMGroupListItemView (System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public BOMGroupListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        protected override void OnBind(object item)
        {
            BOMGroup = (BOMGroupEntity)item;
        }

        protected override void OnUnbind()
        {
            BOMGroup = null;

            base.OnUnbind();
        }
    }
}
