/*
 * Lists staff members and jobs for the map in two sections of a recycler list, with a radio bar in
 * the toolbar for choosing the job filter. When the view model's staff or job lists change, the
 * matching section's item source is replaced and the adapter refreshed; a selection change only
 * refreshes the adapter. A bound row gets the Concrete colour if its entity is the selected item.
 * A tap selects the entity, asks the view model to zoom to it and raises OnAfterItemClicked.
 * InitializeToolBar must run before InitializeContent, which places the filter in the stored
 * toolbar.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Views;
using Android.Widget;
using JalneTia.Views;
using Mellatra.Client.Framework;
using JalneTia.Converters;
using static JalneTia.DrawingHelper;

namespace JalneTia
{
	public class MapListView : ToolBarContentView<MapViewModel>
	{
		/// <summary>
		/// Raised with true after a list tap has set the selection and asked for a zoom.
		/// </summary>
		public event EventHandler<bool> OnAfterItemClicked;

		ToolBar _toolBar;
        RadioBar _radioBarFilter;
		Section<StaffMemberEntity> _staffMemberSection;
		Section<JobEntity> _jobSection;
        SectionRecyclerListView _listView;
        RadioBarButton _myTodayButton;
        RadioBarButton _myNewButton;

        /// <summary>
        /// The row that currently has the selection colour, or null before any row is highlighted;
        /// it is set back to white when another row takes the highlight.
        /// </summary>
        ListAccessoryView _selectedItemView;

		const float HeaderTextSize = 15.5f;
		const int JobFilterHeight = 75;

        #region Constructors

        public MapListView(MainActivity mainActivity, MapViewModel viewModel) : base(mainActivity, viewModel)
		{
			ViewModel.SelectedItemChanged += HandleSelectedItemChanged;
		    ViewModel.StaffMembersChanged += HandleStaffMemberChanged;
		    ViewModel.JobsChanged += HandleJobsChanged;
		}

		#endregion

		#region Methods

		protected override void InitializeToolBar(ToolBar toolBar)
		{
			var height = (int)Resources.GetDimension(Resource.Dimension.navigation_bar_height);
			toolBar.SuspendLayout();
			toolBar.AllowTitleViewToFillRemainingSpace = true;
			// Uses the same navigation bar dimension as the minimum height, but
			// GetDimensionPixelSize rounds it, while the cast above truncates.
			toolBar.LayoutParameters = new RelativeLayout.LayoutParams(RelativeLayout.LayoutParams.MatchParent, Resources.GetDimensionPixelSize(Resource.Dimension.navigation_bar_height));
			toolBar.ShowBottomBorder = false;
			toolBar.SetMinimumHeight(height);
			toolBar.UsePadding = false;
			toolBar.ResumeLayout();

			_toolBar = toolBar;
		}

		protected override void InitializeContent(ContentHolder contentHolder)
		{
			_toolBar.CentreView = CreateJobsFilter();

			CreateListView();
			contentHolder.AddView(_listView);
		}

		void CreateListView()
		{
			_listView = new SectionRecyclerListView(Context);

			// For an empty staff section, users without the track-staff permission see a
			// permission message instead of the generic no-staff hint.
			_staffMemberSection = new Section<StaffMemberEntity>(Context)
			{
				CreateItem = context => new MapStaffMemberListView(Context),
				BindListItem = BindStaffMemberListItem,
				ItemClickAction = StaffMemberClick,
                HeaderString = ViewModel.IsSoleTrader ? AppStrings.CurrentLocation : AppStrings.Staff,
				ShowAddButton = false,
				ShowSecondaryButton = false,
				HideSectionHeadersIfEmpty = false,
			    ShowNoItemsHintIfNoItems = true,
			    NoItemsHint = !AppContext.Current.StaffMember.Role.CanTrackStaff ? AppStrings.NoTrackStaffPermission : AppStrings.NoStaff,
			};
			_listView.AddSection(_staffMemberSection);

			_jobSection = new Section<JobEntity>(Context)
			{
			    NoItemsHint = AppStrings.NoJobs,
				CreateItem = context => new JobListStatusView(Context),
				BindListItem = BindJobListItem,
				ItemClickAction = JobItemClick,
				HeaderString = AppStrings.Jobs,
				ShowAddButton = false,
				ShowSecondaryButton = false,
				HideSectionHeadersIfEmpty = false,
                ShowNoItemsHintIfNoItems = true
			};
			_listView.AddSection(_jobSection);
		}

		void BindJobListItem(ListAccessoryView itemView, Entity entity)
		{
			SetItemSelectedBackgroundColor(itemView, entity);
		    ((JobListStatusView) itemView).BoundEntity = (JobEntity) entity;
		}

        void SetItemSelectedBackgroundColor(ListAccessoryView itemView, Entity entity)
        {
            // This is a reference comparison with the selected item. A matching row becomes the
            // highlighted row, and the previously highlighted row is set back to white.
            if (ViewModel.SelectedItem == entity)
            {
                _selectedItemView?.SetBackgroundColor(ColorHelper.White);
                _selectedItemView = itemView;
                itemView.SetBackgroundColor(ColorHelper.Concrete);
            }
            else
                itemView.SetBackgroundColor(ColorHelper.White);
        }

		void BindStaffMemberListItem(ListAccessoryView itemView, Entity entity)
		{
			SetItemSelectedBackgroundColor(itemView, entity);
			((MapStaffMemberListView)itemView).StaffMember = (StaffMemberEntity)entity;
		}

		void JobItemClick(ListAccessoryView itemView)
		{
			_selectedItemView?.SetBackgroundColor(ColorHelper.White);
			_selectedItemView = itemView;
			_selectedItemView.SetBackgroundColor(ColorHelper.Concrete);

		    // The job is read from the row's bound entity, not from an adapter position.
		    var job = ((JobListStatusView) itemView).BoundEntity;
            ViewModel.SelectedItem = job;
            ViewModel.ZoomToJob(job);
            OnAfterItemClicked?.Invoke(this, true);
		}

		void StaffMemberClick(ListAccessoryView itemView)
		{
			_selectedItemView?.SetBackgroundColor(ColorHelper.White);
			_selectedItemView = itemView;
			_selectedItemView.SetBackgroundColor(ColorHelper.Concrete);

			var staffMember = ((MapStaffMemberListView)itemView).StaffMember;
			ViewModel.SelectedItem = staffMember;
			ViewModel.ZoomToStaffMember(staffMember);
			OnAfterItemClicked?.Invoke(this, true);
		}

        RadioBar CreateJobsFilter()
        {
            // 10 dp of padding on each side of the filter bar.
            var padding = GraphicsHelper.ConvertDipsToPixel(10);
            _radioBarFilter = new RadioBar(Context)
            {
                LayoutParameters = new TableRow.LayoutParams(ViewGroup.LayoutParams.MatchParent, GraphicsHelper.ConvertDipsToPixel(JobFilterHeight), 1f),
                TextSize = GraphicsHelper.ConvertDipsToPixel(HeaderTextSize),
                ShowBottomBorder = true
            }.Action(x => x.SetPadding(padding, padding, padding, padding));
            _myTodayButton = _radioBarFilter.AddButton(AppStrings.Today, null, JobListFilter.TodayOnly);
            _myNewButton = _radioBarFilter.AddButton(AppStrings.New, null, JobListFilter.NewJobsOnly);
            _radioBarFilter.AddButton(AppStrings.MyActive, null, JobListFilter.MyActiveJobs);

            // Users who can dispatch jobs get a fourth button for all jobs, and the button text
            // drops from 15.5 dp to 12 dp.
            if (AppContext.Current.StaffMember.Role.CanDispatchJobs)
            {
                _radioBarFilter.AddButton(AppStrings.All, null, JobListFilter.Dispatch);
                _radioBarFilter.TextSize = Context.DipsToPixels(12);
            }

            // The selected button's value is bound to the view model's JobFilter; these values are
            // the JobListFilter values passed to AddButton.
            _radioBarFilter.Bindings.Add("SelectedValue", ViewModel, "JobFilter");

            return _radioBarFilter;
        }

        public void ShowMyTodayOnly()
        {
            // Simulates a tap on the Today button so that its normal selection path runs.
            // CreateJobsFilter must have run first, because _myTodayButton is null until then.
            _myTodayButton.CallOnClick();
        }

        void HandleSelectedItemChanged(object sender, EventArgs e)
		{
			_listView.Adapter.NotifyDataSetChanged();
		}

		void HandleJobsChanged(object sender, EventArgs e)
		{
            _jobSection.ItemSource = ViewModel.Jobs;
            _listView.Adapter.NotifyDataSetChanged();
		}

		void HandleStaffMemberChanged(object sender, EventArgs e)
		{
            // Without the track-staff permission the section gets an empty list whatever the view
            // model holds, so the no-permission hint is shown.
            if (!AppContext.Current.StaffMember.Role.CanTrackStaff)
            {
                _staffMemberSection.ItemSource = new List<ListMessageView>();
            }
            else
            {
                _staffMemberSection.ItemSource = ViewModel.StaffMembers;
            }
            _listView.Adapter.NotifyDataSetChanged();
		}

		#endregion
	}
}
