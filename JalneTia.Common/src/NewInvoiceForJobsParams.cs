using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// What to invoice from jobs: the jobs, a cut-off date for their time and costs, which tasks
    /// to include and whether materials go on one line.
    /// </summary>
    public class NewInvoiceForJobsParams : ObservableObject
    {
        private DateTime? _cutoffDate;
        private bool _groupMaterialsIntoASingleLine;

        public NewInvoiceForJobsParams(IEnumerable<JobEntity> jobs)
        {
            Jobs = jobs.ToArray();
            JobTaskSelections = Jobs.SelectMany(j => j.JobTasks).Select(t => new ItemSelection<JobTaskEntity>(t, true)).ToList();
        }

        public JobEntity[] Jobs { get; }

        public List<ItemSelection<JobTaskEntity>> JobTaskSelections { get; }

        public IEnumerable<JobTaskEntity> SelectedJobTasks => JobTaskSelections.Where(s => s.IsSelected).Select(s => s.Item);

        public DateTime? CutoffDate
        {
            get => _cutoffDate;
            set => SetProperty(ref _cutoffDate, value);
        }

        public bool GroupMaterialsIntoASingleLine
        {
            get => _groupMaterialsIntoASingleLine;
            set => SetProperty(ref _groupMaterialsIntoASingleLine, value);
        }
    }
}
