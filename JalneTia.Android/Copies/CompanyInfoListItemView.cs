using Android.Content;
using Android.Util;

namespace JalneTia
{
	/// <summary>
	/// List row for a company, showing its name through a one-way binding on CompanyName.
	/// </summary>
	public class CompanyInfoListItemView : ListTextView
	{
		#region Private member variables

		private CompanyInfo _companyInfo;

		#endregion

		#region Public properties

		public CompanyInfo CompanyInfo
		{
			get { return _companyInfo; }
			set
			{
				// Setting the same instance again does nothing, which avoids rebinding when a row
				// is recycled onto the same company.
				if (_companyInfo == value)
					return;

				_companyInfo = value;
				// Old bindings are dropped first so a recycled row never keeps updating from its
				// previous company.
				Bindings.Clear();

				if (value != null)
					Bindings.Add("Text", value, "CompanyName", BindingMode.OneWay);

				RaisePropertyChanged("CompanyInfo");
			}
		}

		#endregion

		#region Constructors

		public CompanyInfoListItemView(Context context)
			: base(context)
		{
			Initialize();
		}

		public CompanyInfoListItemView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
			Initialize();
		}

		protected CompanyInfoListItemView(System.IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
			Initialize();
		}
		
		public CompanyInfoListItemView(Context context, IAttributeSet attrs, int defStyle)
			: base(context, attrs, defStyle)
		{
			Initialize();
		}

		#endregion
		
		private void Initialize()
		{
		}

		/// <summary>
		/// Called when the list item view is bound to the given item.
		/// </summary>
		/// <param name="item">item being bound; System.Object.</param>
		protected override void OnBind(object item)
		{
			CompanyInfo = (CompanyInfo)item;
		}

		/// <summary>
		/// Called when the list item view is unbound to the given item.
		/// </summary>
		protected override void OnUnbind()
		{
			// Clearing the company here releases the binding before the row goes back for reuse.
			CompanyInfo = null;
			base.OnUnbind();
		}
	}
}
