/*
 * Copies a task from the task service into the Task view data for editing, or starts from empty
 * view data for a new task, and writes the view data back into a TaskItemData on save. _taskItem
 * is set only by LoadAsync, so whether it is set decides between updating or deleting that task
 * and adding a new one. Chosen staff are kept as ids, and the tag is kept as a colour number that
 * ToTaskItemData maps back to a task category. Each save or delete closes the view only when the
 * service returns a result.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using JalneTia.Common.Application.Tasks.Models;
using Mellatra.Core.Application.Tasks.Interfaces;
using Mellatra.Core.Application.Tasks.Models;

namespace JalneTia
{
    /// <summary>
    /// Adds or edits one to-do through the task service. The tag colour stands for a task category
    /// and the staff are the members the task is assigned to.
    /// </summary>
    public class ToDoDetailViewModel : ViewModel
    {
        private readonly ITaskService _taskService;
        /// <summary>
        /// The loaded task. EditAsync fills this same object with the view data and sends it as the
        /// update.
        /// </summary>
        private TaskItemData _taskItem;
        /// <summary>
        /// Ids of the assigned staff. Empty for a new task; LoadAsync and the staff picker replace
        /// the whole list.
        /// </summary>
        private List<System.Guid> _staffMemberIds = new List<System.Guid>();

        public ToDoDetailViewModel(ITaskService taskService)
        {
            _taskService = taskService;
        }

        public override bool IsDetailView => true;

        public ToDoDetailViewData Task { get; } = new ToDoDetailViewData();

        /// <summary>
        /// True only after a successful LoadAsync.
        /// </summary>
        public bool IsEditState => _taskItem != null;

        public bool CanDelete => IsEditState;

        /// <summary>
        /// Staff fields are hidden for a sole trader.
        /// </summary>
        public bool IsStaffVisible => !IsSoleTrader;

        public bool IsEnteredByVisible => IsEditState && !IsSoleTrader;

        /// <summary>
        /// False when there is no signed-in staff member or role.
        /// </summary>
        public bool CanAssignStaff => AppContext.Current.StaffMember?.Role?.CanDispatchJobs ?? false;

        /// <summary>
        /// Names are sorted and joined with commas; for example, ids for "Sam Lee" and "Ann Ray"
        /// give "Ann Ray, Sam Lee". Ids not found among the context's staff members are left out.
        /// </summary>
        public string StaffCaption => string.Join(", ", MellatraDomainContext.Default.StaffMembers
            .Where(s => _staffMemberIds.Contains(s.Id)).Select(s => s.FullName).OrderBy(n => n));

        /// <summary>
        /// The colour of the first task category, shown while no tag is chosen.
        /// </summary>
        public int? DefaultColor => MellatraDomainContext.Default.SortedTaskCategories.FirstOrDefault()?.HighlightColourAsInt;

        public async Task<bool> LoadAsync(System.Guid id)
        {
            var taskItem = await _taskService.GetTaskAsync(id);
            // A task the service does not return leaves the view model unchanged and reports
            // false.
            if (taskItem == null)
                return false;

            _taskItem = taskItem;
            Task.Id = taskItem.Id;
            Task.Description = taskItem.Description;
            Task.DueDate = taskItem.DueDate;
            Task.CreatedOn = taskItem.CreatedOn;
            Task.CompletedDate = taskItem.CompletedOn;
            // Done is derived from whether a completion date exists.
            Task.IsDone = taskItem.CompletedOn.HasValue;
            // With no category, the tag stays null and DefaultColor is shown in its place.
            Task.TagColor = taskItem.TaskCategory?.HighlightColourAsInt;
            Task.EnteredBy = MellatraDomainContext.Default.StaffMembers.FirstOrDefault(s => s.Id == taskItem.CreatedBy)?.FullName;
            // A task with no staff list gives an empty id list.
            _staffMemberIds = taskItem.TaskStaffMembers?.Select(s => s.StaffMemberId).ToList() ?? new List<System.Guid>();
            RaisePropertyChanged(nameof(IsEditState));
            RaisePropertyChanged(nameof(StaffCaption));
            return true;
        }

        public async Task<bool> AddAsync()
        {
            // A validation failure returns false and keeps the view open.
            if (!Validator.Validate(Task))
                return false;

            // A fresh TaskItemData is filled from the view data; a null result from the service
            // counts as a failure.
            var saved = await _taskService.AddTaskAsync(ToTaskItemData(new TaskItemData()));
            if (saved == null)
                return false;

            await CloseViewAsync(TransitionAnimation.Slide);
            return true;
        }

        public async Task<bool> EditAsync()
        {
            if (!Validator.Validate(Task))
                return false;

            var saved = await _taskService.UpdateTaskAsync(ToTaskItemData(_taskItem));
            if (saved == null)
                return false;

            await CloseViewAsync(TransitionAnimation.Slide);
            return true;
        }

        public async Task<bool> DeleteAsync()
        {
            // With no task loaded there is nothing to delete; the check also keeps _taskItem from
            // being read while null.
            if (!IsEditState || !await _taskService.DeleteTaskAsync(_taskItem.Id))
                return false;

            await CloseViewAsync(TransitionAnimation.Slide);
            return true;
        }

        public Task AssignStaffAsync()
        {
            // Only active staff are offered, with the currently assigned ones preselected.
            var staffMembers = MellatraDomainContext.Default.ActiveStaffMembers.ToList();
            new SelectableListViewModel(CurrentWorkspace ?? Workspace)
            {
                Caption = AppStrings.Staff,
                DisplayNameReference = nameof(StaffMemberEntity.FullName),
                AllowMultiSelect = true,
                AllowUnselect = true
            }.SelectItem(staffMembers, staffMembers.Where(s => _staffMemberIds.Contains(s.Id)), selected =>
            {
                // A null selection keeps the current staff; any list, even an empty one, replaces
                // them.
                if (selected == null)
                    return;

                _staffMemberIds = selected.OfType<StaffMemberEntity>().Select(s => s.Id).ToList();
                RaisePropertyChanged(nameof(StaffCaption));
            });

            // The picker is opened without waiting for it, so the returned task is already
            // complete.
            return System.Threading.Tasks.Task.CompletedTask;
        }

        /// <summary>
        /// Picks the tag from the task category colours.
        /// </summary>
        public void OnColorCellTapped(object sender, System.EventArgs e)
        {
            // Categories without a colour cannot be offered.
            var colors = MellatraDomainContext.Default.SortedTaskCategories
                .Where(c => c.HighlightColourAsInt.HasValue)
                .Select(c => new ColorProperEntity { ColorAsInt = c.HighlightColourAsInt })
                .ToList();
            // Preselects the colour of the current tag, or DefaultColor when there is no tag;
            // nothing is preselected when no colour matches.
            var selected = colors.FirstOrDefault(c => c.ColorAsInt == (Task.TagColor ?? DefaultColor));

            new SelectableColorViewModel(CurrentWorkspace ?? Workspace)
            {
                Caption = AppStrings.TaskDetailTagColorCaption,
                ColorsPerRow = 7
            }.SelectItem(colors, selected == null ? null : new Entity[] { selected }, entities =>
            {
                if (entities?.FirstOrDefault() is ColorProperEntity color)
                    Task.TagColor = color.ColorAsInt;
            });
        }

        private TaskItemData ToTaskItemData(TaskItemData taskItem)
        {
            // The first sorted category with the chosen colour wins, so two categories sharing a
            // colour resolve to the earlier one; with no match, no category is saved.
            var category = MellatraDomainContext.Default.SortedTaskCategories.FirstOrDefault(c => c.HighlightColourAsInt == (Task.TagColor ?? DefaultColor));

            taskItem.Description = Task.Description;
            taskItem.DueDate = Task.DueDate;
            // A done task keeps its existing completion date or is stamped with now; a task that
            // is not done has its date cleared.
            taskItem.CompletedOn = Task.IsDone ? Task.CompletedDate ?? AppContext.Current.GetNow() : null;
            // A category with no colour is sent with colour 0.
            taskItem.TaskCategory = category == null ? null : new TaskCategoryData
            {
                Id = category.Id,
                SortOrder = category.SortOrder,
                HighlightColourAsInt = category.HighlightColourAsInt ?? 0
            };
            // Existing staff links are reused by staff id, so their ids survive; newly chosen
            // staff get new links, and links for staff no longer chosen are dropped.
            taskItem.TaskStaffMembers = _staffMemberIds
                .Select(staffMemberId => taskItem.TaskStaffMembers?.FirstOrDefault(s => s.StaffMemberId == staffMemberId)
                                         ?? new TaskStaffMemberData { Id = System.Guid.NewGuid(), TaskItemId = taskItem.Id, StaffMemberId = staffMemberId })
                .ToList();
            return taskItem;
        }
    }
}
