namespace JalneTia
{
	/// <summary>
	/// Job picker whose rows are JobListStatusView instances that bind themselves.
	/// </summary>
	public class SearchForJobView : SearchableSelectItemView<JobEntity>
	{
		#region Constructors

		public SearchForJobView(MainActivity mainActivity, SearchableSelectItemViewModel<JobEntity> viewModel) : base(mainActivity, viewModel)
		{
		}

		#endregion

		/// <summary>
		/// Handles the GetItemView event.
		/// </summary>
		/// <param name="e">event arguments; JalneTia.GetListItemEventArgs.</param>
		protected override void OnGetItemView(GetListItemEventArgs e)
		{
			// A fresh row view is created for each request; filling it in is left to the view's
			// own binding.
			e.View = new JobListStatusView(Context);
		}

		/// <summary>
		/// Handles the BindItemView event.
		/// </summary>
		/// <param name="e">event arguments; JalneTia.BindListItemEventArgs.</param>
		protected override void OnBindItemView(BindListItemEventArgs e)
		{
			//IMPORTANT: Custom list item view is updated through binding. They don't use this.
		}

		protected override void OnShow()
		{
			ViewModel.SendScreenData();

			base.OnShow();
		}
	}
}
