/*
 * One row of the job service report overview: one of the report's sections with its title,
 * position, visibility and item count. The constructor reads position and visibility from the
 * report for the given section type and computes the count. EditMode, SectionVisible and Count
 * raise change notifications, and the other settable properties don't.
 */
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
	public class JobServiceReportOverviewSectionItem : ObservableObject, ISortableListItem
	{
		private JobServiceReportEntity _jobServiceReportEntity;
		private bool _editMode;
		private bool _sectionVisible;
		private string _count;

		/// <summary>
		/// The section type's enum name, so each section's key is unique within the overview.
		/// </summary>
		public string Key { get; private set; }
		public JobServiceReportSectionType Type { get; private set; }
		public string Title { get; set; }
		public string Subtitle { get; set; }
		public string Detail { get; set; }
		public bool TitleVisible => !string.IsNullOrEmpty(Title);
		public bool SubtitleVisible => !string.IsNullOrEmpty(Subtitle);
		public bool DetailVisible => !string.IsNullOrEmpty(Detail);
		public int SortOrder { get; set; }
		public bool EditMode { get => _editMode; set => SetProperty(ref _editMode, value, "EditMode"); }
		public bool SectionVisible { get => _sectionVisible; set => SetProperty(ref _sectionVisible, value, "SectionVisible"); }
		public string Count { get => _count; set => SetProperty(ref _count, value, "Count"); }

		public JobServiceReportOverviewSectionItem(JobServiceReportSectionType type, JobServiceReportEntity jobServiceReportEntity)
		{
			// The report is stored first because Init ends in RefreshCount, which reads
			// _jobServiceReportEntity.
			_jobServiceReportEntity = jobServiceReportEntity;
			this.Key = type.ToString();
			this.Type = type;
			Init(type, jobServiceReportEntity);
		}

		/// <summary>
		/// Each section type takes its own title, position and visibility flag from the report; a
		/// type not listed keeps the defaults, SortOrder 0, hidden and no title.
		/// </summary>
		private void Init(JobServiceReportSectionType type, JobServiceReportEntity JobServiceReport)
		{
			switch (type)
			{
				case JobServiceReportSectionType.Description:
					Title = AppStrings.Description;
					SortOrder = JobServiceReport.DescriptionsSectionPosition;
					SectionVisible = JobServiceReport.ShowDescriptionSection;
					break;
				case JobServiceReportSectionType.Tasks:
					Title = AppStrings.Tasks;
					SortOrder = JobServiceReport.TasksSectionPosition;
					SectionVisible = JobServiceReport.ShowTasksSection;
					break;
				case JobServiceReportSectionType.Timesheets:
					Title = AppStrings.Labour;
					SortOrder = JobServiceReport.TimesheetsSectionPosition;
					SectionVisible = JobServiceReport.ShowTimesheetsSection;
					break;
				case JobServiceReportSectionType.Costs:
					Title = AppStrings.Materials;
					SortOrder = JobServiceReport.CostsSectionPosition;
					SectionVisible = JobServiceReport.ShowCostsSection;
					break;
				case JobServiceReportSectionType.Notes:
					Title = AppStrings.Notes;
					SortOrder = JobServiceReport.NotesSectionPosition;
					SectionVisible = JobServiceReport.ShowNotesSection;
					break;
			}

			RefreshCount();
		}

		/// <summary>
		/// Counts the report's child items for the section, for example 3 tasks give Count "3".
		/// Description has no case, so its Count stays null.
		/// </summary>
		public void RefreshCount()
		{
			switch (Type)
			{
				case JobServiceReportSectionType.Tasks:
					Count = _jobServiceReportEntity.JobServiceReportTasks.Count().ToString();
					break;
				case JobServiceReportSectionType.Timesheets:
					Count = _jobServiceReportEntity.JobServiceReportTimesheets.Count().ToString();
					break;
				case JobServiceReportSectionType.Costs:
					Count = _jobServiceReportEntity.JobServiceReportCosts.Count().ToString();
					break;
				case JobServiceReportSectionType.Notes:
					Count = _jobServiceReportEntity.JobServiceReportNotes.Count().ToString();
					break;
			}
		}
	}
}
