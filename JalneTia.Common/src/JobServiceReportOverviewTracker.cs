/*
 * Keeps the five overview sections of a job service report in a reorderable list and writes their
 * order and visibility back to the report. RefreshList builds the items from the report's stored
 * positions and sorts them. When the user moves an item, every item is renumbered from its list
 * index and RefreshSource copies positions and visibility onto the report. RefreshTracker only
 * recounts each section's items.
 */
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
	public class JobServiceReportOverviewTracker : ObservableObject
	{
		private bool _editMode;

		public JobServiceReportEntity JobServiceReport { get; set; }
		public FastObservableCollection<JobServiceReportOverviewSectionItem> SortableItemsSource { get; private set; }
		public bool EditMode
		{
			get => _editMode;
			set
			{
				// Setting the same value does nothing; a real change first writes all positions
				// and visibility back to the report.
				if (_editMode == value)
				{
					return;
				}
				_editMode = value;
				RefreshSource();
				RaisePropertyChanged("EditMode");
			}
		}

		public JobServiceReportOverviewTracker(JobServiceReportEntity jobServiceReport)
		{
			SortableItemsSource = new FastObservableCollection<JobServiceReportOverviewSectionItem>();
			JobServiceReport = jobServiceReport;
			InitializeSectionSource();
		}

		private void InitializeSectionSource()
		{
			// With no report the list stays empty and no handler is attached, so moves are never
			// written back.
			if (JobServiceReport == null)
			{
				return;
			}

			RefreshList();
			SortableItemsSource.CollectionChanged += OnCollectionChanged;
		}

		public void RefreshList()
		{
			var list = new List<JobServiceReportOverviewSectionItem>
			{
				new JobServiceReportOverviewSectionItem(JobServiceReportSectionType.Description, JobServiceReport),
				new JobServiceReportOverviewSectionItem(JobServiceReportSectionType.Tasks, JobServiceReport),
				new JobServiceReportOverviewSectionItem(JobServiceReportSectionType.Timesheets, JobServiceReport),
				new JobServiceReportOverviewSectionItem(JobServiceReportSectionType.Costs, JobServiceReport),
				new JobServiceReportOverviewSectionItem(JobServiceReportSectionType.Notes, JobServiceReport)
			};

			// Items are ordered by the positions stored on the report; equal positions keep the
			// listed order, since OrderBy is stable.
			SortableItemsSource.Fill(list.OrderBy(l => l.SortOrder));
		}

		private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
		{
			// Only moves change the order; adds, removes and resets from Fill are ignored here.
			if (e.Action != NotifyCollectionChangedAction.Move)
			{
				return;
			}

			for (int i = 0; i < SortableItemsSource.Count(); i++)
			{
				ISortableListItem item = SortableItemsSource.ItemAtIndex<ISortableListItem>(i);
				if (item != null)
				{
					// Positions are 1-based list indexes: moving Notes from the end to the front
					// gives Notes 1, Description 2, Tasks 3, Timesheets 4, Costs 5.
					item.SortOrder = i + 1;
				}
			}

			RefreshSource();
		}

		public void RefreshSource()
		{
			foreach (var item in SortableItemsSource)
			{
				switch (item.Type)
				{
					case JobServiceReportSectionType.Description:
						JobServiceReport.DescriptionsSectionPosition = item.SortOrder;
						JobServiceReport.ShowDescriptionSection = item.SectionVisible;
						break;
					case JobServiceReportSectionType.Tasks:
						JobServiceReport.TasksSectionPosition = item.SortOrder;
						JobServiceReport.ShowTasksSection = item.SectionVisible;
						break;
					case JobServiceReportSectionType.Timesheets:
						JobServiceReport.TimesheetsSectionPosition = item.SortOrder;
						JobServiceReport.ShowTimesheetsSection = item.SectionVisible;
						break;
					case JobServiceReportSectionType.Costs:
						JobServiceReport.CostsSectionPosition = item.SortOrder;
						JobServiceReport.ShowCostsSection = item.SectionVisible;
						break;
					case JobServiceReportSectionType.Notes:
						JobServiceReport.NotesSectionPosition = item.SortOrder;
						JobServiceReport.ShowNotesSection = item.SectionVisible;
						break;
				}
			}

			// The terms section always goes to position 6, after the five sections numbered 1 to
			// 5.
			JobServiceReport.TermsSectionPosition = 6;
		}

		public void RefreshTracker()
		{
			foreach (var item in SortableItemsSource)
			{
				item.RefreshCount();
			}
		}
	}
}
