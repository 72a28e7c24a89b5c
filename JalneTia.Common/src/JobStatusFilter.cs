/*
 * Describes a job list filter by name, included and excluded job status ids and a count, shown as
 * a caption such as "Open (3)" for Name "Open" and Count 3. Changing Name or Count also raises
 * Caption so bound views update.
 */
using System.Linq;
using Mellatra.Core.Infrastructure;

namespace JalneTia
{
    public class JobStatusFilter : ObservableObject
    {
        private string _name;
        private int _count;

        public string Name 
        {
            get { return _name; }
            set 
            {
                if(_name == value)
                    return;
                _name = value;
                RaisePropertyChanged("Name");
                RaisePropertyChanged(nameof(Caption));
            }
        }

        public int[] IncludeJobStatuses { get; set; }

        public int[] ExcludeJobStatuses { get; set; }

        public int Count
        {
            get { return _count; }
            set 
            { 
                if (_count == value) 
                    return;
                _count = value;
                RaisePropertyChanged("Count");
                RaisePropertyChanged(nameof(Caption));
            }
        }

        public string Caption
        {
            get { return Name + " (" + Count + ")"; }
        }

        public JobStatusEntity JobStatus
        {
            get
            {
                JobStatusEntity js = null;
                // A status entity is returned only when the filter includes exactly one status id;
                // otherwise, or when no status in the default context has that id, the result is
                // null.
                if (this.IncludeJobStatuses != null && this.IncludeJobStatuses.Length == 1)
                {
                    var jobStatusId = this.IncludeJobStatuses[0];
                    js = MellatraDomainContext.Default.JobStatuses.FirstOrDefault(js => js.Id == jobStatusId);
                }
                return js;
            }
        }

        #region Static JobStatusFilters

        public static JobStatusFilter ActiveJobs
        {
            get
            {
                // Rebuilt on every read from the active statuses currently in the default context,
                // so each access returns a new instance with a fresh id array and a Count of zero.
                var jobStatuses = MellatraDomainContext.Default.JobStatuses
                                            .Where(js => js.IsActiveStatus)
                                            .Select(js => js.Id)
                                            .ToArray();
                return new JobStatusFilter
                {
                    Name = AppStrings.ActiveJobs,
                    IncludeJobStatuses = jobStatuses
                };
            }
        }

        private static JobStatusFilter _allJobs;
        public static JobStatusFilter AllJobs
        {
            get
            {
                // Created once and reused; it sets no include or exclude arrays, so both stay
                // null.
                if (_allJobs == null)
                {
                    _allJobs = new JobStatusFilter { Name = AppStrings.AllJobs };
                } 
                return _allJobs;
            }
        }

        #endregion
    }
}
