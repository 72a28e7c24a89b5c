/*
 * Bundles the current job-list choices (status, date window, assignee, two job-type filters, a
 * new-jobs flag and sort order) into one object that notifies through ValidationObject's
 * RaisePropertyChanged. Each property starts at a preset default and raises a change only when the
 * new value differs from the stored one. Clone copies the selections into a fresh object, which
 * can then be edited without touching this instance.
 */
using System.Linq.Expressions;
using System.ComponentModel.DataAnnotations;

namespace JalneTia
{
    public class JobFilters : ValidationObject
    {
        private JobStatusFilter _jobStatusFilter = JobStatusFilter.ActiveJobs;
        public JobStatusFilter JobStatusFilter
        {
            get { return _jobStatusFilter; }
            set
            {
                if (_jobStatusFilter == value)
                {
                    return;
                }

                _jobStatusFilter = value;
                RaisePropertyChanged(nameof(JobStatusFilter));
            }
        }

        /// <summary>
        /// ScheduledAnytime returns a new object on each read, so this default belongs to this
        /// instance alone.
        /// </summary>
        private JobDateFilter _jobDateFilter = JobDateFilter.ScheduledAnytime;
        public JobDateFilter JobDateFilter
        {
            get { return _jobDateFilter; }
            set
            {
                // JobDateFilter has no equality override, so this compares references. Assigning a
                // fresh preset such as JobDateFilter.Today therefore raises a change even when its
                // dates match the stored ones.
                if (_jobDateFilter == value)
                {
                    return;
                }

                _jobDateFilter = value;
                RaisePropertyChanged(nameof(JobDateFilter));
            }
        }

        /// <summary>
        /// AssignedToAnyone is a cached shared instance, so every JobFilters starts out pointing at
        /// the same object.
        /// </summary>
        private JobAssignedToFilter _jobAssignedToFilter = JobAssignedToFilter.AssignedToAnyone;
        public JobAssignedToFilter JobAssignedToFilter
        {
            get { return _jobAssignedToFilter; }
            set
            {
                if (_jobAssignedToFilter == value)
                {
                    return;
                }

                _jobAssignedToFilter = value;
                RaisePropertyChanged(nameof(JobAssignedToFilter));
            }
        }

        private JobTypeFilter _jobTypeFilter = JobTypeFilter.AllJobTypes;
        public JobTypeFilter JobTypeFilter
        {
            get { return _jobTypeFilter; }
            set
            {
                if (_jobTypeFilter == value)
                {
                    return;
                }

                _jobTypeFilter = value;
                RaisePropertyChanged(nameof(JobTypeFilter));
            }
        }

        private JobType2Filter _jobType2Filter = JobType2Filter.AllJobType2s;
        public JobType2Filter JobType2Filter
        {
            get { return _jobType2Filter; }
            set
            {
                if (_jobType2Filter == value)
                {
                    return;
                }

                _jobType2Filter = value;
                RaisePropertyChanged(nameof(JobType2Filter));
            }
        }

        private bool _newJobsFilter;
        public bool NewJobsFilter
        {
            get { return _newJobsFilter; }
            set
            {
                if (_newJobsFilter == value)
                {
                    return;
                }

                _newJobsFilter = value;
                RaisePropertyChanged(nameof(NewJobsFilter));
            }
        }

        /// <summary>
        /// JobListSort instances are built once in its static constructor, so this reference check
        /// matches two reads of the same sort.
        /// </summary>
        private JobListSort _jobListSort = JobListSort.Default;
        public JobListSort JobListSort
        {
            get { return _jobListSort; }
            set
            {
                if (_jobListSort == value)
                {
                    return;
                }

                _jobListSort = value;
                RaisePropertyChanged(nameof(JobListSort));
            }
        }

        /// <summary>
        /// This is a shallow copy: the clone refers to the same filter objects. A shared instance
        /// such as JobAssignedToFilter.MyJobs, whose StaffMembers is rewritten on each read, is
        /// seen by both objects. The clone is filled through its setters, so it raises
        /// notifications for values that differ from its defaults.
        /// </summary>
        public JobFilters Clone()
        {
            return new JobFilters()
            {
                JobStatusFilter = JobStatusFilter,
                JobDateFilter = JobDateFilter,
                JobAssignedToFilter = JobAssignedToFilter,
                JobTypeFilter = JobTypeFilter,
                JobType2Filter = JobType2Filter,
                NewJobsFilter = NewJobsFilter,
                JobListSort = JobListSort
            };
        }
    }
}
