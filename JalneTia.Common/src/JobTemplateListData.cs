/*
 * Implements the template list contract for job templates, with JSON names starting with
 * JobTemplates mapped onto the generic Templates, FirstTemplateDetailData, TotalTemplates and
 * AttachedTemplates properties. AttachToDomainContext attaches the templates, their staff members,
 * the staff and the tasks. It always prunes template children absent from the payload, and
 * attaches the first template's detail payload last.
 */
using Newtonsoft.Json;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    public class JobTemplateListData : ITemplateListData<JobTemplateEntity, JobTemplateDetailData>
    {

        /// <summary>
        /// Wire names differ from the property names, so the generic interface members still read
        /// and write the template-specific JSON fields.
        /// </summary>
        [JsonProperty("JobTemplates")]
        public List<JobTemplateEntity> Templates { get; set; }

        [JsonProperty("FirstJobTemplateDetailData")]
        public JobTemplateDetailData FirstTemplateDetailData { get; set; }

        [JsonProperty("TotalJobTemplates")]
        public int TotalTemplates { get; set; }

        [JsonProperty("AttachedJobTemplates")]
        public IEnumerable<JobTemplateEntity> AttachedTemplates { get; private set; }

        public List<JobTemplateStaffMemberEntity> JobTemplateStaffMembers { get; set; }

        public List<JobTemplateTaskEntity> JobTemplateTasks { get; set; }

        public List<StaffMemberEntity> StaffMembers { get; set; }

        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            AttachedTemplates = domainContext.JobTemplates.AttachAll(Templates);
            domainContext.JobTemplateStaffMembers.AttachAll(JobTemplateStaffMembers);
            domainContext.StaffMembers.AttachAll(StaffMembers);
            domainContext.JobTemplateTasks.AttachAll(JobTemplateTasks);

            // Pruning always runs here, unlike the optional flag in the job list, and it must
            // follow the attaches it compares against.
            DetachDeletedEntities(domainContext);

            FirstTemplateDetailData?.AttachToDomainContext(domainContext);
        }

        private void DetachDeletedEntities(MellatraDomainContext domainContext)
        {
            foreach (var job in AttachedTemplates)
            {
                domainContext.JobTemplateStaffMembers.DetachAll(job.JobTemplateStaffMembers.Where(item => JobTemplateStaffMembers.All(newItem => newItem.Id != item.Id)).ToList());
                domainContext.JobTemplateTasks.DetachAll(job.JobTemplateTasks.Where(item => JobTemplateTasks.All(ni => ni.Id != item.Id)).ToList());
            }
        }
    }
}
