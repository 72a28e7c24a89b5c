/*
 * Edits a single job template. It loads the template's detail data, saves or reverts its dirty
 * related entities, and deletes it together with its child records. It also opens child editors
 * for notes, tasks, products and misc costs. Template-level staff assignments are kept in step
 * with task-level ones. Editing a task adds that task's staff to the template, and deleting a task
 * removes staff who are on no other task. The staff picker refuses to unassign anyone still on a
 * task of this template. Changes stay in the default domain context until a save submits them, and
 * Cancel reverts the set that GetEntitiesToSave returns.
 */
using Mellatra.Core.Application;
using Mellatra.Core.Application.Navigation.Enumerations;

namespace JalneTia;

public class JobTemplateDetailViewModel : ItemTemplateDetailViewModel<JobTemplateEntity, JobEntity>
{
	public JobTemplateDetailViewModel(IWorkspace workspace, JobEntity parent, FastObservableCollection<JobTemplateEntity> templateList = null)
		: base(workspace, parent, templateList)
	{
	}

	public override PageNavigationKey? NavigationKey => PageNavigationKey.JobTemplateDetail;

	public TaxCalculationMethod[] TaxCalculationMethods
	{
		get
		{
			return TaxCalculationMethod.All;
		}
	}

	protected override async Task<bool> GetTemplateDetail(JobTemplateEntity jobTemplate)
	{
		ShowBusyIndicator();

		var jobTemplateDetail = await TemplatesRequests.GetJobTemplateDetailData(jobTemplate);
		// If a login-type view model is on top once the fetch returns, this stops with neither an
		// alert nor the analytics end call.
		if (AppContext.Current.ViewModelStack.IsLoginTypeViewModelOnTop())
		{
			HideBusyIndicator();
			return false;
		}

		// A null detail result is reported as the template having been deleted.
		if (jobTemplateDetail == null)
		{
			var message = string.Format(AppStrings.ObjectDeletedError, string.Format(AppStrings.ItemTemplate, TemplateHelpers.TemplateType(typeof(JobTemplateEntity))));
			HideBusyIndicator();
			await AlertAsync(message);
			EndLoadingAnalytics();
			return false;
		}

		jobTemplateDetail.AttachToDomainContext(MellatraDomainContext.Default);

		HideBusyIndicator();
		EndLoadingAnalytics();
		return true;
	}

	public async Task<JobTemplateEntity> AddNew(string templateName)
	{
		var newJobTemplate = JobTemplateHelper.CreateNewJobTemplate(templateName, BaseEntity);

		await Edit(newJobTemplate, true);
		return newJobTemplate;
	}

	protected override IEnumerable<Entity> GetEntitiesToSave()
	{
		// Gathers this template's dirty entities linked by JobTemplateId, plus every newly added
		// pending-connection staff member in the context, not only those tied to this template, so
		// saves and reverts include them.
		var entities = MellatraDomainContext.Default.GetRelatedDirtyEntities(Template, nameof(JobTemplateTaskEntity.JobTemplateId)).ToList();
		var pendingConnectionStaffMembers = MellatraDomainContext.Default.StaffMembers.Where(s => s.Type == StaffMemberType.PendingConnection && s.EntityState == EntityState.Added).ToList();
		if (pendingConnectionStaffMembers.Any())
		{
			entities.AddRange(pendingConnectionStaffMembers);
		}

		return entities;
	}

	public async void Cancel()
	{
		ShowBusyIndicator(AppStrings.Cancelling);
		await Task.Delay(100);

		// On a tablet an unsaved new template is also taken out of the shared list; the revert
		// below then discards it and its related changes.
		if (Template.EntityState == EntityState.Added && ServiceManager.Current.DeviceService.DeviceType == DeviceType.Tablet)
		{
			TemplateList?.Remove(Template);
		}

		MellatraDomainContext.Default.RevertEntities(GetEntitiesToSave());

		CloseView(TransitionAnimation.Slide);
		HideBusyIndicator();
		RaiseCancelled();
	}

	protected override async Task DoDelete()
	{
		// Every child collection is removed from its context set before the template itself, and
		// each is copied with ToList so the loop does not enumerate a collection while removing
		// from it.
		Template.JobTemplateTaskStaffMembers.ToList().ForEach(e =>
		{
			MellatraDomainContext.Default.JobTemplateTaskStaffMembers.Remove(e);
		});

		Template.JobTemplateTasks.ToList().ForEach(e =>
		{
			MellatraDomainContext.Default.JobTemplateTasks.Remove(e);
		});

		Template.JobTemplateStaffMembers.ToList().ForEach(e =>
		{
			MellatraDomainContext.Default.JobTemplateStaffMembers.Remove(e);
		});

		Template.JobTemplateNotes.ToList().ForEach(e =>
		{
			MellatraDomainContext.Default.JobTemplateNotes.Remove(e);
		});

		Template.JobTemplateNoteAttachments.ToList().ForEach(e =>
		{
			MellatraDomainContext.Default.JobTemplateNoteAttachments.Remove(e);
		});

		Template.JobTemplateProducts.ToList().ForEach(e =>
		{
			MellatraDomainContext.Default.JobTemplateProducts.Remove(e);
		});

		Template.JobTemplateMiscCosts.ToList().ForEach(e =>
		{
			MellatraDomainContext.Default.JobTemplateMiscCosts.Remove(e);
		});

		MellatraDomainContext.Default.JobTemplates.Remove(Template);
		TemplateList?.Remove(Template);

		// Deleted is raised only after this save succeeds.
		if (!await DoSave(true))
		{
			return;
		}

		RaiseDeleted();
	}

	// JobTemplate Note Methods

	public void EditJobTemplateNote(JobTemplateNoteEntity jobNote)
	{
		var destinationViewModel = new JobTemplateNoteDetailViewModel(CurrentWorkspace);
		destinationViewModel.Edit(jobNote);
	}

	public void AddNewJobTemplateNote()
	{
		var destinationViewModel = new JobTemplateNoteDetailViewModel(CurrentWorkspace);
		destinationViewModel.AddNew(Template);
	}

	// JobTemplate Task Methods

	public void AddNewJobTemplateTask()
	{
		var newJobTask = new JobTemplateTaskEntity();
		InitNewJobTemplateTask(newJobTask, Template);

		var destinationViewModel = new JobTemplateTaskDetailViewModel(CurrentWorkspace);
		destinationViewModel.IsNew = true;

		// Once the task editor reports an edit, any staff on the task who are not yet on the
		// template are added to it.
		destinationViewModel.Edited += (sender, args) =>
		{
			AddJobTemplateStaffMembersForJobTask(newJobTask);
		};

		destinationViewModel.Edit(newJobTask);
	}

	public void EditJobTemplateTask(JobTemplateTaskEntity jobTemplateTask)
	{
		var destinationViewModel = new JobTemplateTaskDetailViewModel(CurrentWorkspace);

		destinationViewModel.Edited += (sender, args) =>
		{
			AddJobTemplateStaffMembersForJobTask(jobTemplateTask);
		};

		// Deleting a task removes template staff who remain on no other task and detaches the
		// task's products and misc costs, which stay on the template.
		destinationViewModel.Deleted += (sender, args) =>
		{
			DeleteJobTemplateStaffMembersForJobTemplateTask(jobTemplateTask);
			UnlinkCostsFromJobTemplateTask(jobTemplateTask);
		};

		destinationViewModel.Edit(jobTemplateTask);
	}

	public void EditJobTemplateProduct(JobTemplateProductEntity jobTemplateProduct)
	{
		var destinationViewModel = new JobTemplateProductDetailViewModel(CurrentWorkspace);
		destinationViewModel.Edit(jobTemplateProduct);
	}

	public void AddNewJobTemplateProduct()
	{
		var destinationViewModel = new JobTemplateProductDetailViewModel(CurrentWorkspace);
		destinationViewModel.AddNew(Template);
	}

	public void EditJobTemplateMiscCost(JobTemplateMiscCostEntity jobTemplateMiscCost)
	{
		var destinationViewModel = new JobTemplateMiscCostDetailViewModel(CurrentWorkspace);
		destinationViewModel.Edit(jobTemplateMiscCost);
	}

	public void AddNewJobTemplateMiscCost()
	{
		var destinationViewModel = new JobTemplateMiscCostDetailViewModel(CurrentWorkspace);
		destinationViewModel.AddNew(Template);
	}

	public void SelectStaff()
	{
		var title = JobHelper.GetStaffMemberPickerTitle();

		var destinationViewModel = new SelectStaffAndConnectionsViewModel(CurrentWorkspace);
		destinationViewModel.OriginScreenName = ScreenName;

		// The template's current staff are passed in as the preselected members.
		var selectedStaffMembers = Template.JobTemplateStaffMembers.Select(jsm => jsm.StaffMember).ToList();

		destinationViewModel.BeginSelectItems(
			() => JobHelper.GetStaffMembersToSelectForJobAssignees(selectedStaffMembers),
			selectedStaffMembers,
			title,
			nameof(StaffMemberEntity.FullName),
			SelectStaffCompleted
		);
	}

	private async void SelectStaffCompleted(IEnumerable<StaffMemberEntity> staffMembers)
	{
		// This first pass makes no changes: if any staff member being unassigned still has tasks
		// on this template, it lists those tasks in an alert and abandons the whole selection, so
		// nothing is partly applied.
		foreach (var jsm in Template.JobTemplateStaffMembers.ToList())
		{
			var staffMember = jsm.StaffMember;
			if (!staffMembers.Contains(staffMember))
			{
				var jobTasksAssignedToStaffMember = staffMember.JobTemplateTaskStaffMembers
					.Where(jttsm => jttsm.JobTemplate == Template)
					.Select(jttsm => jttsm.JobTemplateTask)
					.ToList();

				if (jobTasksAssignedToStaffMember.Any())
				{
					var tasksList = StringHelper.GetNewLineSeparatedString(jobTasksAssignedToStaffMember.Select(jtt => jtt.DisplayName)).Trim();
					var message = string.Format(AppStrings.CannotUnassignJobTemplateBecauseOfAssignedTasks, staffMember.FullName, tasksList);
					await AlertAsync(message);
					return;
				}
			}
		}

		// Deselected members are removed first, then newly selected ones are added; the ToList
		// copy lets links be removed while looping.
		foreach (var jsm in Template.JobTemplateStaffMembers.ToList())
		{
			if (!staffMembers.Contains(jsm.StaffMember))
			{
				DeleteJobTemplateStaffMember(jsm);
			}
		}

		foreach (var staffMember in staffMembers)
		{
			if (!Template.JobTemplateStaffMembers.Select(jtsm => jtsm.StaffMember).Contains(staffMember))
			{
				AddNewJobTemplateStaffMember(Template, staffMember);
			}
		}

		Template.RaiseStaffCaptionChanged();
	}

	private void AddNewJobTemplateStaffMember(JobTemplateEntity template, StaffMemberEntity staffMember)
	{
		// Each link gets a fresh Id and is added to the context before being tied to the template
		// and the staff member.
		var jobTemplateStaffMember = new JobTemplateStaffMemberEntity { Id = Guid.NewGuid() };
		MellatraDomainContext.Default.JobTemplateStaffMembers.Add(jobTemplateStaffMember);
		jobTemplateStaffMember.JobTemplate = template;
		jobTemplateStaffMember.StaffMember = staffMember;
		template.RaiseStaffCaptionChanged();
	}

	private void DeleteJobTemplateStaffMember(JobTemplateStaffMemberEntity jobTemplateStaffMember)
	{
		var template = jobTemplateStaffMember.JobTemplate;
		MellatraDomainContext.Default.JobTemplateStaffMembers.Remove(jobTemplateStaffMember);
		template.RaiseStaffCaptionChanged();
	}

	private void InitNewJobTemplateTask(JobTemplateTaskEntity jobTemplateTask, JobTemplateEntity jobTemplate)
	{
		jobTemplateTask.Id = Guid.NewGuid();
		MellatraDomainContext.Default.JobTemplateTasks.Add(jobTemplateTask);
		jobTemplateTask.CreatedBy = AppContext.Current.StaffMember.FullName;
		jobTemplateTask.CreatedOn = AppContext.Current.GetNow();
		jobTemplateTask.JobTemplate = jobTemplate;
		jobTemplateTask.EstimatedCost = 0;
		// Example: existing tasks with sort orders 1, 2 and 3 give the new task 4.
		jobTemplateTask.SortOrder = jobTemplate.JobTemplateTasks.Select(jtt => jtt.SortOrder).Max() + 1;
		jobTemplate.RaiseTasksChanged();
	}

	private void AddJobTemplateStaffMembersForJobTask(JobTemplateTaskEntity jobTemplateTask)
	{
		var selectedStaffMembers = jobTemplateTask.JobTemplateTaskStaffMembers.ToList();
		foreach (var jttsm in selectedStaffMembers)
		{
			var staffMember = jttsm.StaffMember;
			if (!Template.JobTemplateStaffMembers.Any(jsf => jsf.StaffMember == staffMember))
			{
				AddNewJobTemplateStaffMember(Template, staffMember);
			}
		}
	}

	/// <summary>
	/// Deleting a task also unassigns its staff from the whole template, unless they are still on
	/// other tasks.
	/// </summary>
	private void DeleteJobTemplateStaffMembersForJobTemplateTask(JobTemplateTaskEntity jobTemplateTask)
	{
		foreach (var staffMember in jobTemplateTask.JobTemplateTaskStaffMembers.Select(jttsm => jttsm.StaffMember).ToList())
		{
			var jobTemplateStaffMember = Template.JobTemplateStaffMembers.FirstOrDefault(jsm => jsm.StaffMember == staffMember);
			// Example: if staff member A is on tasks T1 and T2, deleting T1 keeps A on the
			// template; if A is only on T1, A is removed.
			var stillOnOtherTask = Template.JobTemplateTasks.Any(jtt => jtt != jobTemplateTask && jtt.JobTemplateTaskStaffMembers.Any(jttsm => jttsm.StaffMember == staffMember));
			if (jobTemplateStaffMember != null && !stillOnOtherTask)
			{
				DeleteJobTemplateStaffMember(jobTemplateStaffMember);
			}
		}
	}

	private void UnlinkCostsFromJobTemplateTask(JobTemplateTaskEntity jobTemplateTask)
	{
		var jobTemplateProducts = jobTemplateTask.JobTemplateProducts.ToList();
		foreach (var jobTemplateProduct in jobTemplateProducts)
		{
			// The costs are unlinked from the task rather than deleted, so they stay on the
			// template.
			jobTemplateProduct.JobTemplateTask = null;
		}

		var jobTemplateMiscCosts = jobTemplateTask.JobTemplateMiscCosts.ToList();
		foreach (var jobTemplateMiscCost in jobTemplateMiscCosts)
		{
			jobTemplateMiscCost.JobTemplateTask = null;
		}
	}
}
