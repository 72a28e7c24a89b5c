/*
 * Email parameters for a job service report. They copy the current staff member's name and email
 * when the object is built, so later changes to AppContext don't alter them.
 * AppContext.Current.StaffMember must be set at that point.
 */
using System;
using JalneTia.Common.Application.Email.Interfaces;

namespace JalneTia
{
    public class JobServiceReportEmailParams : EmailParams, IJobServiceReportEmailParams
    {
        public Guid JobServiceReportId { get; }
        public string UserName { get; }
        public string UserEmail { get; }

        public JobServiceReportEmailParams(Guid jobServiceReportId, string emailTemplateKey, object emailTemplateItem) : base(emailTemplateKey, emailTemplateItem)
        {
            JobServiceReportId = jobServiceReportId;
            UserName = AppContext.Current.StaffMember.UserName;
            UserEmail = AppContext.Current.StaffMember.Email;
        }
    }
}
