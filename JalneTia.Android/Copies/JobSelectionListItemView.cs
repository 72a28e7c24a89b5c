/*
 * A tickable list row for choosing jobs: it shows fields of the JobEntity wrapped in an
 * ItemSelection and ties its check state to the wrapper's IsSelected. The list binds and releases
 * rows through OnBind and OnUnbind, and both go through the JobSelection setter, which clears and
 * rebuilds the bindings.
 */
using System;
using Android.Content;
using Android.Databinding;
using Android.Runtime;
using Android.Util;
using Android.Widget;
using JalneTia.Framework.Controls;

namespace JalneTia
{
	public class JobSelectionListItemView : ListTickMessageView
	{
		
		#region Private Members		
		private ItemSelection<JobEntity> _jobSelection;
        #endregion

        #region Public Properties
        
        public ItemSelection<JobEntity> JobSelection
        {
            get { return _jobSelection; }
            set
			{
				// Assigning the same selection again leaves the bindings untouched.
				if (_jobSelection == value)
					return;

				_jobSelection = value;

				Bindings.Clear();
				if (value != null)
				{
                    // The caption bindings target the wrapped Item, while IsChecked further down
                    // targets the selection wrapper itself.
                    Bindings.Add("TitleText", value.Item, "IsNewCaption", BindingMode.OneWay);
                    Bindings.Add("SubTitleText", value.Item,"Customer.CustomerName", BindingMode.OneWay);
                    Bindings.Add("DetailText", value.Item, "DetailCaption", BindingMode.OneWay);
                    Bindings.Add("CountText", value.Item, "AppointmentCaption", BindingMode.OneWay);
                    // The status icon is produced from JobStatus by a converter built with this
                    // row's context.
                    Bindings.Add("LeftAccessoryImage", value.Item, "JobStatus", BindingMode.OneWay, new JobStatusToImageConverter(this.Context));
                    Bindings.Add("IsChecked", value, "IsSelected");

                    // The left accessory width is fixed at 25 dips, converted to pixels for the
                    // screen density, each time a non-null selection is assigned.
                    LeftAccessoryView.LayoutParameters.Width = this.Context.DipsToPixels(25);
                }

				// The change notification goes out under the name "Job", so listeners keyed on
				// that name are the ones told.
				RaisePropertyChanged("Job");
			}
        }
        #endregion

        #region Constructors		
		public JobSelectionListItemView(Context context) : base(context)
		{
			Initialize();
		}

		public JobSelectionListItemView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Initialize();
		}

		protected JobSelectionListItemView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer)
		{
			Initialize();
		}

		public JobSelectionListItemView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle)
		{
			Initialize();
		}
        #endregion

        #region Protected / Private Methods
		void Initialize()
		{
        }

        protected override void OnBind(object item)
		{
			// The cast throws InvalidCastException for any item that is not an
			// ItemSelection<JobEntity>.
			JobSelection = (ItemSelection<JobEntity>)item;
		}

		protected override void OnUnbind()
		{
			// Setting null clears the bindings before the base class unbinds.
			JobSelection = null;

			base.OnUnbind();
		}
		#endregion
	}
}
