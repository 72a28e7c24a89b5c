/*
 * Pairs a display name with second job type ids; AllJobType2s is built lazily with no ids and a
 * name formatted from the current system options, and stays cached until RefreshAllJobType2s
 * clears it so the next read rebuilds the name.
 */
using System;

namespace JalneTia
{
    public class JobType2Filter
    {
        public string Name { get; set; }

        public Guid[] JobType2s { get; set; }

        private static JobType2Filter _allJobType2s;
        public static JobType2Filter AllJobType2s
        {
            get
            {
                if(_allJobType2s == null)
                {
                    _allJobType2s = new JobType2Filter
                    {
                        Name = string.Format(AppStrings.AllOfGroup, AppContext.Current.SystemOptions.JobType2DisplayName)
                    };
                }
                return _allJobType2s;
            }
        }

        public static void RefreshAllJobType2s()
        {
            _allJobType2s = null;
        }
    }
}
