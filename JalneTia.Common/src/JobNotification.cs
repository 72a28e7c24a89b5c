/*
 * A notification tied to a job, and optionally to one of its notes; JobNoteId stays null unless
 * the three-argument constructor is used.
 */
using System;

namespace JalneTia
{
    public class JobNotification : MellatraNotification
    {
        public Guid JobId { get; private set; }

        public Guid? JobNoteId { get; private set; }
        
        public JobNotification(string alert, Guid jobId) : base(alert)
        {
            JobId = jobId;
        }

        public JobNotification(string alert, Guid jobId, Guid jobNoteId) : this(alert, jobId)
        {
            JobNoteId = jobNoteId;
        }

    }
}
