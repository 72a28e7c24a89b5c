using System.Collections.Generic;
using System.Linq;

namespace JalneTia
{
    /// <summary>
    /// Holds one job template load result and merges it into the local domain context.
    /// </summary>
    public class JobTemplateDetailData
   { 
        /// <summary>
        /// The SystemOptionEntity
        /// </summary>
        public SystemOptionEntity SystemOptions { get; set; }

        /// <summary>
        /// The attached JobTemplateEntities
        /// </summary>
        public IEnumerable<JobTemplateEntity> AttachedJobTemplates { get; private set; }

        /// <summary>
        /// The JobTemplateEntities
        /// </summary>
        public List<JobTemplateEntity> JobTemplates { get; set; }

        /// <summary>
        /// The PriceGroupEntities
        /// </summary>
        public List<PriceGroupEntity> PriceGroups { get; set; }

        /// <summary>
        /// The JobTypeEntities
        /// </summary>
        public List<JobTypeEntity> JobTypes { get; set; }

        /// <summary>
        /// The JobType2Entities
        /// </summary>
        public List<JobType2Entity> JobType2s { get; set; }

        /// <summary>
        /// The JobTemplateTaskEntities
        /// </summary>
        public List<JobTemplateTaskEntity> JobTemplateTasks { get; set; }

        /// <summary>
        /// The JobTemplateTaskStaffMemberEntities
        /// </summary>
        public List<JobTemplateTaskStaffMemberEntity> JobTemplateTaskStaffMembers { get; set; }

        /// <summary>
        /// The JobTemplateStaffMemberEntities
        /// </summary>
        public List<JobTemplateStaffMemberEntity> JobTemplateStaffMembers { get; set; }

        /// <summary>
        /// The StaffMemberEntities
        /// </summary>
        public List<StaffMemberEntity> StaffMembers { get; set; }

        /// <summary>
        /// The JobTemplateNoteEntities
        /// </summary>
        public List<JobTemplateNoteEntity> JobTemplateNotes { get; set; }

        /// <summary>
        /// The JobTemplateNoteAttachmentEntities
        /// </summary>
        public List<JobTemplateNoteAttachmentEntity> JobTemplateNoteAttachments { get; set; }

        /// <summary>
        /// The JobTemplateProductEntities
        /// </summary>
        public List<JobTemplateProductEntity> JobTemplateProducts { get; set; }

        /// <summary>
        /// The ProductEntities
        /// </summary>
        public List<ProductEntity> Products { get; set; }

        /// <summary>
        /// The ProductPriceEntities
        /// </summary>
        public List<ProductPriceEntity> ProductPrices { get; set; }

        /// <summary>
        /// The JobTemplateMiscCostEntities
        /// </summary>
        public List<JobTemplateMiscCostEntity> JobTemplateMiscCosts { get; set; }

        /// <summary>
        /// Attaches all returned data to the domain context
        /// </summary>
        /// <param name="domainContext">Domain context</param>
        public void AttachToDomainContext(MellatraDomainContext domainContext)
        {
            // The templates are attached first and the attached instances kept, because the later
            // cleanup and caption refresh work on those instances rather than on the incoming
            // list.
            this.AttachedJobTemplates = domainContext.JobTemplates.AttachAll(this.JobTemplates);
            domainContext.SystemOptions.Attach(this.SystemOptions);
            domainContext.PriceGroups.AttachAll(this.PriceGroups);
            domainContext.JobTypes.AttachAll(this.JobTypes);
            domainContext.JobType2s.AttachAll(this.JobType2s);
            domainContext.JobTemplateTasks.AttachAll(this.JobTemplateTasks);
            domainContext.JobTemplateTaskStaffMembers.AttachAll(this.JobTemplateTaskStaffMembers);
            domainContext.JobTemplateStaffMembers.AttachAll(this.JobTemplateStaffMembers);
            domainContext.StaffMembers.AttachAll(this.StaffMembers);
            domainContext.JobTemplateNotes.AttachAll(this.JobTemplateNotes);
            domainContext.JobTemplateNoteAttachments.AttachAll(this.JobTemplateNoteAttachments);
            domainContext.JobTemplateProducts.AttachAll(this.JobTemplateProducts);
            domainContext.Products.AttachAll(this.Products);
            domainContext.ProductPrices.AttachAll(this.ProductPrices);
            domainContext.JobTemplateMiscCosts.AttachAll(this.JobTemplateMiscCosts);

            // Must run after every collection is attached, so that child rows the server no longer
            // returns can be told apart from the newly attached ones.
            DetachDeletedEntities(domainContext);

            // Staff captions depend on staff collections that were just attached and cleaned, so
            // they are raised last.
            this.AttachedJobTemplates.ForEach(i => i.RaiseStaffCaptionChanged());
        }

        /// <summary>
        /// Detaches all entities that no longer exist in the collection for each linked collection from the Jobs.<para/>
        /// Fixes the "AttachedPropertyBehavior" error when a duplicated entity has joins that are deleted.
        /// </summary>
        /// <param name="domainContext">Domain context</param>
        private void DetachDeletedEntities(MellatraDomainContext domainContext)
        {
            // Each list property must be non-null here, or the All check throws.
            foreach (var jobTemplate in this.AttachedJobTemplates)
            {
                // Any child still linked locally whose Id is missing from the returned list is
                // detached. ToList takes a snapshot first, since detaching changes the collection
                // being scanned.
                domainContext.JobTemplateTasks.DetachAll(jobTemplate.JobTemplateTasks.Where(item => JobTemplateTasks.All(newItem => newItem.Id != item.Id)).ToList());
                domainContext.JobTemplateTaskStaffMembers.DetachAll(jobTemplate.JobTemplateTaskStaffMembers.Where(item => JobTemplateTaskStaffMembers.All(newItem => newItem.Id != item.Id)).ToList());
                domainContext.JobTemplateStaffMembers.DetachAll(jobTemplate.JobTemplateStaffMembers.Where(item => JobTemplateStaffMembers.All(newItem => newItem.Id != item.Id)).ToList());
                domainContext.JobTemplateNotes.DetachAll(jobTemplate.JobTemplateNotes.Where(item => JobTemplateNotes.All(newItem => newItem.Id != item.Id)).ToList());
                domainContext.JobTemplateNoteAttachments.DetachAll(jobTemplate.JobTemplateNoteAttachments.Where(item => JobTemplateNoteAttachments.All(newItem => newItem.Id != item.Id)).ToList());
                domainContext.JobTemplateProducts.DetachAll(jobTemplate.JobTemplateProducts.Where(item => JobTemplateProducts.All(newItem => newItem.Id != item.Id)).ToList());
                domainContext.JobTemplateMiscCosts.DetachAll(jobTemplate.JobTemplateMiscCosts.Where(item => JobTemplateMiscCosts.All(newItem => newItem.Id != item.Id)).ToList());
                // Runs after the cleanup, so the template reloads against its pruned children.
                jobTemplate.Loaded(domainContext);
            }
        }
    }
}
