/*
 * Loads tasks page by page for the current filter tab, appending each page to TaskItems or
 * replacing the list on a refresh. _pageIndex is the zero-based index of the last page shown. The
 * totals the service returns for both tabs set the tab captions and decide whether another page
 * exists. Completing or reopening a task removes it from the list and shifts one between the
 * totals locally, with no reload. A new Filter takes effect only when RefreshAsync or
 * LoadMoreAsync next runs.
 */
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Mellatra.Core.Application.StaffMembers.Interfaces;
using Mellatra.Core.Application.Tasks.Enumerations;
using Mellatra.Core.Application.Tasks.Interfaces;
using Mellatra.Core.Application.Tasks.Models;
using Mellatra.Core.Data.Repositories.Tasks.Request;

namespace JalneTia
{
    /// <summary>
    /// The to-do list: tasks paged from the task service under the to-do or done tab. Ticking a
    /// task completes it (or reopens it on the done tab) and moves it off the current tab.
    /// </summary>
    public class ToDoListViewModel : ViewModel
    {
        private readonly ITaskService _taskService;
        private readonly IStaffProvider _staffProvider;
        private TaskListFilter _filter = TaskListFilter.ToDo;
        private int _pageIndex;
        private bool _canLoadMore;
        /// <summary>
        /// Task counts for each tab, from the last page loaded, adjusted locally by
        /// ChangeDoneAsync.
        /// </summary>
        private int _totalToDoTasks;
        private int _totalDoneTasks;

        public ToDoListViewModel(ITaskService taskService, IStaffProvider staffProvider)
        {
            _taskService = taskService;
            _staffProvider = staffProvider;
        }

        /// <summary>
        /// Also used in the CanLoadMore arithmetic.
        /// </summary>
        public int PageSize => 20;

        public ObservableCollection<TaskItemViewData> TaskItems { get; } = new ObservableCollection<TaskItemViewData>();

        public TaskListFilter Filter
        {
            get => _filter;
            set => SetProperty(ref _filter, value);
        }

        public bool CanLoadMore
        {
            get => _canLoadMore;
            private set => SetProperty(ref _canLoadMore, value);
        }

        public string ToDoFilterCaption => $"{AppStrings.ToDo} ({_totalToDoTasks})";

        public string DoneFilterCaption => $"{AppStrings.Done} ({_totalDoneTasks})";

        public string ToDoListHelpLink => SupportHelper.GetSearchLink("to-do list");

        /// <summary>
        /// False when there is no workspace and the view is not modal.
        /// </summary>
        public bool CanGoBack => IsModal || (Workspace?.Views.Any(v => v.ViewModel != this) ?? false);

        public Task RefreshAsync()
        {
            // A refresh starts again from the first page and replaces the list.
            _pageIndex = 0;
            return LoadPageAsync(true);
        }

        public Task LoadMoreAsync()
        {
            // The index is advanced before the request and stepped back if the request fails.
            _pageIndex++;
            return LoadPageAsync(false);
        }

        private async Task LoadPageAsync(bool clear)
        {
            IsLoading = true;
            var data = await _taskService.GetTasksAsync(new GetTaskListRequest { Filter = Filter, PageIndex = _pageIndex, PageSize = PageSize });
            IsLoading = false;

            // A null response is a failed load, and the list is left as it was.
            if (data == null)
            {
                // The page index only moves on after a page arrived.
                if (!clear)
                    _pageIndex--;
                return;
            }

            // The list is cleared only after data has arrived, so a failed refresh keeps the old
            // items.
            if (clear)
                TaskItems.Clear();
            // A null task list is treated as an empty page.
            foreach (var taskItem in data.TaskItems ?? new())
                TaskItems.Add(ToViewData(taskItem));

            SetTotals(data.TotalToDoTasks, data.TotalDoneTasks);
        }

        public Task CompleteTaskAsync(TaskItemViewData taskItem) => ChangeDoneAsync(taskItem, true);

        public Task UnCompleteTaskAsync(TaskItemViewData taskItem) => ChangeDoneAsync(taskItem, false);

        /// <summary>
        /// A failed change puts the tick back; a successful one takes the task off this tab.
        /// </summary>
        private async Task ChangeDoneAsync(TaskItemViewData taskItem, bool done)
        {
            var result = done ? await _taskService.CompleteTaskAsync(taskItem.Id) : await _taskService.UnCompleteTaskAsync(taskItem.Id);
            if (result == null)
            {
                // On failure IsDone is set back to the opposite of the requested state.
                taskItem.IsDone = !done;
                return;
            }

            TaskItems.Remove(taskItem);
            // For example, totals of 5 to-do and 3 done become 4 and 4 after a task is completed.
            SetTotals(_totalToDoTasks + (done ? -1 : 1), _totalDoneTasks + (done ? 1 : -1));
        }

        public bool NavigateBack()
        {
            if (!CanGoBack)
                return false;

            // The close is started without being awaited, and true is returned at once.
            _ = CloseViewAsync(TransitionAnimation.Slide);
            return true;
        }

        private void SetTotals(int toDo, int done)
        {
            _totalToDoTasks = toDo;
            _totalDoneTasks = done;
            // Only the current tab's total counts. For example, page index 1 with page size 20
            // covers 40 items, and 40 < 45 means another page can be loaded.
            CanLoadMore = (_pageIndex + 1) * PageSize < (Filter == TaskListFilter.ToDo ? toDo : done);
            RaisePropertyChanged(nameof(ToDoFilterCaption));
            RaisePropertyChanged(nameof(DoneFilterCaption));
        }

        private TaskItemViewData ToViewData(TaskItemData taskItem)
        {
            // A done task shows its completion date, any other task its due date; with neither, no
            // date is shown.
            var date = taskItem.CompletedOn ?? taskItem.DueDate;
            // TagColor is 0 when there is no category, and StaffMemberIds is null when the task
            // has no staff list.
            return new TaskItemViewData(_staffProvider)
            {
                Id = taskItem.Id,
                Description = taskItem.Description,
                DisplayDate = date.HasValue ? DateTimeHelper.Format(date.Value, DateTimeFormat.RelativeLongDate) : null,
                CompletedDate = taskItem.CompletedOn,
                TagColor = taskItem.TaskCategory?.HighlightColourAsInt ?? 0,
                IsDone = taskItem.CompletedOn.HasValue,
                StaffMemberIds = taskItem.TaskStaffMembers?.Select(s => s.StaffMemberId).ToList()
            };
        }
    }
}
