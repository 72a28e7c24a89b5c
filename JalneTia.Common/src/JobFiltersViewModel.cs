/*
 * Drives a modal editor for a JobFilters object. Edit stores the object and a completion callback,
 * then rebuilds the five option collections from fixed entries plus non-archived domain records.
 * It also points the object's current selections at matching entries before presenting the modal
 * view. Done, Cancel and a dismiss request from another requestor each report true or false
 * through Close, and the caller decides whether to keep the edited object. SelectDateRange can
 * replace only the date selection with a custom range. Edit must run before any closing path,
 * because Close calls the stored callback directly.
 */
namespace JalneTia;

public class JobFiltersViewModel : ViewModel
{
	/// <summary>
	/// Set by Edit. Close invokes it with no null check, so closing before Edit has run would
	/// throw.
	/// </summary>
	private Action<bool> _callback;

	private JobFilters _jobFilters;

	/// <summary>
	/// The collections are created once and refilled through Fill on each Edit, so bindings to the
	/// exposed properties keep the same instances.
	/// </summary>
	private FastObservableCollection<JobStatusFilter> _jobStatusFilters = new FastObservableCollection<JobStatusFilter>();

	private FastObservableCollection<JobAssignedToFilter> _jobAssignedToFilters = new FastObservableCollection<JobAssignedToFilter>();

	private FastObservableCollection<JobDateFilter> _jobDateFilters = new FastObservableCollection<JobDateFilter>();

	private FastObservableCollection<JobTypeFilter> _jobTypeFilters = new FastObservableCollection<JobTypeFilter>();

	private FastObservableCollection<JobType2Filter> _jobType2Filters = new FastObservableCollection<JobType2Filter>();

	public JobFilters JobFilters
	{
		get
		{
			return _jobFilters;
		}
		set
		{
			// The change notification is raised only when a different value is assigned.
			if (_jobFilters != value)
			{
				_jobFilters = value;
				RaisePropertyChanged("JobFilters");
			}
		}
	}

	public FastObservableCollection<JobStatusFilter> JobStatusFilters => _jobStatusFilters;

	public FastObservableCollection<JobAssignedToFilter> JobAssignedToFilters => _jobAssignedToFilters;

	public FastObservableCollection<JobDateFilter> JobDateFilters => _jobDateFilters;

	public FastObservableCollection<JobTypeFilter> JobTypeFilters => _jobTypeFilters;

	public FastObservableCollection<JobType2Filter> JobType2Filters => _jobType2Filters;

	public void Edit(JobFilters jobFilters, Action<bool> callback)
	{
		JobFilters = jobFilters;
		_callback = callback;
		// Each loader changes jobFilters in place, replacing its current selection with the
		// matching instance from the rebuilt list so the list and the selection agree.
		LoadJobStatusFilters(jobFilters);
		LoadJobDateFilters(jobFilters);
		LoadJobAssignedToFilters(jobFilters);
		LoadJobTypeFilters(jobFilters);
		LoadJobType2Filters(jobFilters);
		PresentModalView(TransitionAnimation.None);
	}

	public void Done()
	{
		DismissModalView(TransitionAnimation.None);
		Close(result: true);
	}

	public void Cancel()
	{
		DismissModalView(TransitionAnimation.None);
		Close(result: false);
	}

	/// <summary>
	/// A dismiss requested by anyone else counts as Done and reports true. A request from this
	/// instance does not call Close here. Returning true lets the dismissal go ahead in both cases.
	/// </summary>
	protected override bool OnDismissViewRequested(object requestor)
	{
		if (requestor != this)
		{
			Close(result: true);
		}
		return true;
	}

	private void Close(bool result)
	{
		_callback(result);
	}

	private void LoadJobStatusFilters(JobFilters jobFilters)
	{
		List<JobStatusFilter> list = new List<JobStatusFilter>();
		list.Add(JobStatusFilter.ActiveJobs);
		list.Add(JobStatusFilter.AllJobs);
		// After the two fixed entries, each non-archived status becomes a filter named by its
		// description that covers just that one status id.
		foreach (JobStatusEntity jobStatus in MellatraDomainContext.Default.JobStatuses.Where((JobStatusEntity js) => !js.IsArchived))
		{
			JobStatusFilter filter = new JobStatusFilter
			{
				Name = jobStatus.Description,
				IncludeJobStatuses = new int[1] { jobStatus.Id }
			};
			list.Add(filter);
		}
		// The match is by Name, not by instance. A saved selection whose status was archived or
		// renamed finds nothing and falls back to list[0], ActiveJobs. With duplicate
		// descriptions, the first entry wins.
		JobStatusFilter jobStatusFilter = list.FirstOrDefault((JobStatusFilter jsf) => jsf.Name == jobFilters.JobStatusFilter.Name);
		if (jobStatusFilter == null)
		{
			jobStatusFilter = list[0];
		}
		jobFilters.JobStatusFilter = jobStatusFilter;
		_jobStatusFilters.Fill(list);
	}

	private void LoadJobDateFilters(JobFilters jobFilters)
	{
		List<JobDateFilter> list = new List<JobDateFilter>
		{
			JobDateFilter.ScheduledAnytime,
			JobDateFilter.Yesterday,
			JobDateFilter.Today,
			JobDateFilter.Tomorrow,
			JobDateFilter.LastWeek,
			JobDateFilter.ThisWeek,
			JobDateFilter.NextWeek,
			JobDateFilter.LastMonth,
			JobDateFilter.ThisMonth,
			JobDateFilter.NextMonth
		};
		// Unlike the other loaders, there is no fallback here. When nothing matches, for example a
		// custom range from SelectDateRange named after its range text, the existing date filter
		// is kept as it is.
		JobDateFilter jobDateFilter = list.FirstOrDefault((JobDateFilter jdf) => jdf.Name == jobFilters.JobDateFilter.Name);
		if (jobDateFilter != null)
		{
			jobFilters.JobDateFilter = jobDateFilter;
		}
		JobDateFilters.Fill(list);
	}

	private void LoadJobAssignedToFilters(JobFilters jobFilters)
	{
		List<JobAssignedToFilter> list = new List<JobAssignedToFilter>();
		list.Add(JobAssignedToFilter.AssignedToAnyone);
		list.Add(JobAssignedToFilter.MyJobs);
		foreach (StaffMemberEntity staffMember in MellatraDomainContext.Default.CompanyStaffMembers.Where((StaffMemberEntity sm) => !sm.IsArchived))
		{
			// The current staff member is left out of the list, since the fixed MyJobs entry
			// already stands for them.
			if (staffMember != AppContext.Current.StaffMember)
			{
				JobAssignedToFilter filter = new JobAssignedToFilter
				{
					Name = staffMember.FullName,
					StaffMembers = new Guid[1] { staffMember.Id }
				};
				list.Add(filter);
			}
		}
		// An unmatched name falls back to list[0], AssignedToAnyone.
		JobAssignedToFilter jobAssignedToFilter = list.FirstOrDefault((JobAssignedToFilter jaf) => jaf.Name == jobFilters.JobAssignedToFilter.Name);
		if (jobAssignedToFilter == null)
		{
			jobAssignedToFilter = list[0];
		}
		jobFilters.JobAssignedToFilter = jobAssignedToFilter;
		JobAssignedToFilters.Fill(list);
	}

	private void LoadJobTypeFilters(JobFilters jobFilters)
	{
		List<JobTypeFilter> list = new List<JobTypeFilter>();
		list.Add(JobTypeFilter.AllJobTypes);
		foreach (JobTypeEntity jobType in MellatraDomainContext.Default.JobTypes.Where((JobTypeEntity jt) => !jt.IsArchived))
		{
			JobTypeFilter filter = new JobTypeFilter
			{
				Name = jobType.Description,
				JobTypes = new Guid[1] { jobType.Id }
			};
			list.Add(filter);
		}
		// An unmatched name falls back to list[0], AllJobTypes.
		JobTypeFilter jobTypeFilter = list.FirstOrDefault((JobTypeFilter jtf) => jtf.Name == jobFilters.JobTypeFilter.Name);
		if (jobTypeFilter == null)
		{
			jobTypeFilter = list[0];
		}
		jobFilters.JobTypeFilter = jobTypeFilter;
		JobTypeFilters.Fill(list);
	}

	private void LoadJobType2Filters(JobFilters jobFilters)
	{
		List<JobType2Filter> list = new List<JobType2Filter>();
		list.Add(JobType2Filter.AllJobType2s);
		foreach (JobType2Entity jobType2 in MellatraDomainContext.Default.JobType2s.Where((JobType2Entity jts) => !jts.IsArchived))
		{
			JobType2Filter filter = new JobType2Filter
			{
				Name = jobType2.Description,
				JobType2s = new Guid[1] { jobType2.Id }
			};
			list.Add(filter);
		}
		// An unmatched name falls back to list[0], AllJobType2s.
		JobType2Filter jobType2Filter = list.FirstOrDefault((JobType2Filter jtf) => jtf.Name == jobFilters.JobType2Filter.Name);
		if (jobType2Filter == null)
		{
			jobType2Filter = list[0];
		}
		jobFilters.JobType2Filter = jobType2Filter;
		JobType2Filters.Fill(list);
	}

	public void SelectDateRange()
	{
		SelectDateRangeViewModel selectDateRangeViewModel = new SelectDateRangeViewModel(CurrentWorkspace);
		selectDateRangeViewModel.SelectDateRange(delegate(bool result, DateRange dateRange)
		{
			if (result)
			{
				JobDateFilter jobDateFilter = null;
				// An empty range maps back to the ScheduledAnytime preset rather than to a custom
				// filter.
				if (dateRange.IsEmpty)
				{
					jobDateFilter = JobDateFilter.ScheduledAnytime;
				}
				else
				{
					// The bounds are widened to whole days, from the start of the first day to the
					// end of the last. A missing bound stays null, leaving that side open.
					DateTime? dateFrom = ((!dateRange.DateFrom.HasValue) ? null : new DateTime?(DateTimeHelper.StartOfDay(dateRange.DateFrom.Value)));
					DateTime? dateTo = ((!dateRange.DateTo.HasValue) ? null : new DateTime?(DateTimeHelper.EndOfDay(dateRange.DateTo.Value)));
					jobDateFilter = new JobDateFilter(dateRange.ToString(), dateFrom, dateTo);
				}
				// The range is written to the object being edited. The caller only adopts it if
				// the dialog later closes with true.
				JobFilters.JobDateFilter = jobDateFilter;
				// Only a confirmed range pops the picker's view here. When result is false,
				// neither the filter nor the view stack is changed by this callback.
				CurrentWorkspace.CurrentView.ViewModel.PopViewFromWorkspace();
			}
		});
	}
}
