/*
 * Shows one job task as a list row with its name as title, its staff caption as detail and a
 * completion icon on the left. Rows are recycled: OnBind assigns the item to JobTask, which drops
 * the old bindings and binds the row to the new task, and OnUnbind sets JobTask to null, which
 * clears the bindings and blanks the row.
 */
using Android.Content;
using Android.Util;

namespace JalneTia
{
    public class JobTaskListItemView : ListMessageView
    {
        #region Member Variables

        private JobTaskEntity _jobTask;

        #endregion

        #region Properties

        public JobTaskEntity JobTask
        {
            get { return _jobTask; }
            set
            {
                // Assigning the same task again does nothing, so binding an unchanged item keeps
                // its bindings and raises no change.
                if (_jobTask == value)
                    return;

                _jobTask = value;
                // Bindings, text and image are reset before any rebinding, so a reused row never
                // keeps content from the previous task, even when the new value is null.
                Bindings.Clear();
                TitleText = "";
                DetailText = "";
                LeftAccessoryImage = null;
                if (value != null)
                {
                    Bindings.Add("TitleText", value, "DisplayName", BindingMode.OneWay);
                    Bindings.Add("DetailText", value, "StaffCaption", BindingMode.OneWay);
                    // Each non-null assignment creates a new converter, which in turn builds its
                    // two drawables.
                    Bindings.Add("LeftAccessoryImage", value, "IsCompleted", BindingMode.OneWay,
                        new JobTaskIsCompletedToImageConverter(Context));
                    // The left accessory is given a width of 25 dips.
                    LeftAccessoryView.LayoutParameters.Width = Context.DipsToPixels(25);
                }
                RaisePropertyChanged();
            }
        }

        #endregion

        #region Constructors

        public JobTaskListItemView(Context context) : base(context)
        {
            Initialize();
        }

        public JobTaskListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            Initialize();
        }

        protected JobTaskListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {
            Initialize();
        }

        public JobTaskListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
        {
            Initialize();
        }

        private void Initialize()
        {
            // Each constructor calls this, so every row shows an arrow on the right.
            RightItemAccessoryType = ListItemAccessoryType.Arrow;
        }

        #endregion

        #region Overrides

        protected override void OnBind(object item)
        {
            JobTask = (JobTaskEntity)item;
        }

        protected override void OnUnbind()
        {
            // Setting JobTask to null before the base unbind detaches the row from the entity.
            JobTask = null;

            base.OnUnbind();
        }

        #endregion
    }
}
