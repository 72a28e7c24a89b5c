/*
 * Pairs a display name with job type ids; AllJobTypes is built lazily with no ids and a name
 * formatted from the current system options, and stays cached until RefreshAllJobTypes clears it
 * so the next read rebuilds the name.
 */
using System;

namespace JalneTia
{
    public class JobTypeFilter
    {
        public string Name { get; set; }

        public Guid[] JobTypes { get; set; }

        private static JobTypeFilter _allJobTypes;
        public static JobTypeFilter AllJobTypes
        {
            get
            {
                if(_allJobTypes == null)
                {
                    _allJobTypes = new JobTypeFilter
                    {
                        Name = string.Format(AppStrings.AllOfGroup, AppContext.Current.SystemOptions.JobTypeDisplayName)
                    };
                }
                return _allJobTypes;
            }
        }

        public static void RefreshAllJobTypes()
        {
            _allJobTypes = null;
        }
    }
}
