/*
 * Copies jobs and job templates into each other by creating fresh child entities in
 * MellatraDomainContext.Default and copying field values across. CreateNewJobTemplate registers a
 * template and either fills system defaults or calls CopyFromJob, while ApplyJobTemplate first
 * removes the job's existing children through ClearLists, blanks customer and site fields, then
 * copies the template's fields and re-creates its notes, tasks and staff. Products and misc costs
 * are copied only when the ExtendedTemplates feature is enabled. Items tied to a task are created
 * by the task helpers, so the top-level loops skip items whose task link is set to avoid making
 * them twice.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace JalneTia {
    /// <summary>
    /// Every public and private method here is an extension method on JobEntity or
    /// JobTemplateEntity, so the helpers read as calls on the entity they modify.
    /// </summary>
    public static class JobTemplateHelper {
        /// <summary>
        /// Returns a template already added to the domain context but not saved; with no job it
        /// takes the default price group and tax method from SystemOptions and leaves both job type
        /// ids null.
        /// </summary>
        public static JobTemplateEntity CreateNewJobTemplate(string templateName, JobEntity job = null) {
            // The Id is set in the initializer, so the entity already has its key when it is added
            // to the context on the next line.
            var template = new JobTemplateEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTemplates.Add(template);
            template.JobTemplateName = templateName;
            if (job == null) {
                template.PriceGroup = AppContext.Current.SystemOptions.DefaultPriceGroup;
                template.TaxCalculationMethodId = AppContext.Current.SystemOptions.DefaultTaxCalculationMethodId;
                template.JobTypeId = null;
                template.JobType2Id = null;
            }
            else {
                template.CopyFromJob(job);
            }
            template.CreatedBy = AppContext.Current.StaffMember.FullName;
            template.CreatedOn = AppContext.Current.GetNow();
            return template;
        }
        /// <summary>
        /// Replaces the job's content with the template's. ClearLists runs first so the re-created
        /// children are not mixed with the old ones. The template's PriceGroup is never read here:
        /// the job's price group is either kept (keepCustomerInfo true) or reset to the system
        /// default. Site fields and RecurringJob are cleared in both cases.
        /// </summary>
        public static void ApplyJobTemplate(this JobEntity job, JobTemplateEntity jobTemplate, bool keepCustomerInfo = false) {
            // Also deletes timers, schedule items and timesheet entries, which nothing in this
            // method re-creates.
            job.ClearLists();
            if (!keepCustomerInfo) {
                job.Customer = null;
                job.CustomerLocation = null;
                job.CustomerRef = null;
                job.CustomerSignature = null;
                job.JobContact = null;
                job.JobContactMobileNumber = null;
                job.JobContactPhoneNumber = null;
                job.PriceGroup = AppContext.Current.SystemOptions.DefaultPriceGroup;
            }
            job.RecurringJob = null;
            job.SiteAddress = null;
            job.SiteContact = null;
            job.SiteContactMobileNumber = null;
            job.SiteContactPhoneNumber = null;
            job.SiteAddressLatitude = null;
            job.SiteAddressLongitude = null;
            job.Description = jobTemplate.Description;
            job.FormattedDescription = jobTemplate.FormattedDescription;
            job.Custom1 = jobTemplate.Custom1;
            job.Custom2 = jobTemplate.Custom2;
            job.Custom3 = jobTemplate.Custom3;
            job.Custom4 = jobTemplate.Custom4;
            job.TaxCalculationMethodId = jobTemplate.TaxCalculationMethodId;
            job.JobTypeId = jobTemplate.JobTypeId;
            job.JobType2Id = jobTemplate.JobType2Id;
            // Notes are copied regardless of the ExtendedTemplates flag, while CopyFromJob copies
            // notes into a template only when that flag is on.
            foreach (var jobTemplateNote in jobTemplate.JobTemplateNotes) {
                job.AddJobNote(jobTemplateNote);
            }
            // The lifted comparison null > 0 is false, so a null collection raises no
            // notification; the event fires only when at least one note was added.
            if (jobTemplate.JobTemplateNotes?.Count() > 0) {
                job.RaisePropertyChanged(nameof(job.JobNotes));
            }
            // Each task also brings its own task staff and, with ExtendedTemplates on, its own
            // products and misc costs, all linked to both the job and the new task.
            foreach (var jobTemplateTask in jobTemplate.JobTemplateTasks) {
                job.AddNewJobTask(jobTemplateTask);
            }
            if (jobTemplate.JobTemplateTasks?.Count() > 0) {
                job.RaisePropertyChanged(nameof(job.JobTasks));
            }
            // Only staff without a template task are added here, because AddNewJobTask already
            // creates the task-bound ones. For example, a task with 2 staff plus 1 unassigned
            // staff entry gives 2 rows from AddNewJobTask and 1 from this loop, so 3 in all.
            foreach (var jobTemplateTaskStaffMember in jobTemplate.JobTemplateTaskStaffMembers.Where(jttsm => jttsm.JobTemplateTask == null)) {
                job.AddNewJobTaskStaffMember(jobTemplateTaskStaffMember);
            }
            if (jobTemplate.JobTemplateTaskStaffMembers?.Where(jttsm => jttsm.JobTemplateTask == null)?.Count() > 0) {
                job.RaisePropertyChanged(nameof(job.JobTaskStaffMembers));
            }
            foreach (var jobTemplateStaffMember in jobTemplate.JobTemplateStaffMembers) {
                // The StaffMember entity itself is shared by reference; only the linking
                // JobStaffMemberEntity is new.
                job.AddNewJobStaffMember(jobTemplateStaffMember.StaffMember);
            }
            if (jobTemplate.JobTemplateStaffMembers?.Count() > 0) {
                job.RaisePropertyChanged(nameof(job.JobStaffMembers));
                // StaffCaption is notified together with JobStaffMembers whenever any staff member
                // was added.
                job.RaisePropertyChanged(nameof(job.StaffCaption));
            }
            // The status is reset only after the children are in place, using the job's own
            // GetResetJobStatus.
            job.JobStatus = job.GetResetJobStatus();
            if (AppSettings.IsFeatureEnabled(Feature.ExtendedTemplates)) {
                // Task-bound products were already created through AddNewJobTask, so only products
                // with no template task are added here.
                foreach (var jobTemplateProduct in jobTemplate.JobTemplateProducts.Where(jtp => jtp.JobTemplateTask == null)) {
                    job.AddNewJobProduct(jobTemplateProduct);
                }
                // This count includes task-bound products, so the notification also fires when
                // every product was added through a task.
                if (jobTemplate.JobTemplateProducts?.Count() > 0) {
                    job.RaisePropertyChanged(nameof(job.JobProducts));
                }
                foreach (var jobTemplateMiscCost in jobTemplate.JobTemplateMiscCosts.Where(jtmc => jtmc.JobTemplateTask == null)) {
                    job.AddNewJobMiscCost(jobTemplateMiscCost);
                }
                if (jobTemplate.JobTemplateMiscCosts?.Count() > 0) {
                    job.RaisePropertyChanged(nameof(job.JobMiscCosts));
                }
            }
        }

        /// <summary>
        /// Creates one job note per template note and a job attachment for each of that note's
        /// attachments. Each attachment is linked to both the job and the new note.
        /// </summary>
        private static void AddJobNote(this JobEntity job, JobTemplateNoteEntity jobTemplateNote) {
            var newJobNote = new JobNoteEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobNotes.Add(newJobNote);
            newJobNote.Parent = job;
            newJobNote.Note = jobTemplateNote.Note;
            // NotifiedStaffMembers is assigned as it is, not rebuilt, so the note gets whatever
            // value the template note holds.
            newJobNote.NotifiedStaffMembers = jobTemplateNote.NotifiedStaffMembers;
            // The explicit cast fails at runtime if NoteAttachments does not implement
            // IEnumerable<JobTemplateNoteAttachmentEntity>.
            foreach (var jobTemplateNoteAttachment in (IEnumerable<JobTemplateNoteAttachmentEntity>)jobTemplateNote.NoteAttachments) {
                var jobNoteAttachment = new JobNoteAttachmentEntity() { Id = Guid.NewGuid() };
                MellatraDomainContext.Default.JobNoteAttachments.Add(jobNoteAttachment);
                jobNoteAttachment.Job = job;
                jobNoteAttachment.JobNote = newJobNote;
                jobNoteAttachment.Data = jobTemplateNoteAttachment.Data;
                jobNoteAttachment.FileName = jobTemplateNoteAttachment.FileName;
                jobNoteAttachment.FileSize = jobTemplateNoteAttachment.FileSize;
                jobNoteAttachment.DataBase64String = jobTemplateNoteAttachment.DataBase64String;
                // Records which template attachment this copy came from; the reverse copy in
                // AddJobTemplateNote keeps no such link.
                jobNoteAttachment.TemplateNoteAttachmentId = jobTemplateNoteAttachment.Id;
                jobNoteAttachment.CreatedBy = AppContext.Current.StaffMember.FullName;
                jobNoteAttachment.CreatedOn = AppContext.Current.GetNow();
            }
            newJobNote.CreatedBy = AppContext.Current.StaffMember.FullName;
            newJobNote.CreatedOn = AppContext.Current.GetNow();
        }
        /// <summary>
        /// Builds one job task from a template task, together with the children that belong to it.
        /// </summary>
        private static void AddNewJobTask(this JobEntity job, JobTemplateTaskEntity jobTemplateTask) {
            var jobTask = new JobTaskEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTasks.Add(jobTask);
            jobTask.Job = job;
            jobTask.Description = jobTemplateTask.Description;
            jobTask.DisplayName = jobTemplateTask.DisplayName;
            jobTask.EstimatedCost = jobTemplateTask.EstimatedCost;
            jobTask.SortOrder = jobTemplateTask.SortOrder;
            // The due date is an offset from DateTimeHelper.GetNow(), not from
            // AppContext.Current.GetNow(). For example, DueDateDays 7 gives now plus 7 days, and a
            // null value leaves DueDate unset.
            if (jobTemplateTask.DueDateDays.HasValue) {
                jobTask.DueDate = DateTimeHelper.GetNow().AddDays(jobTemplateTask.DueDateDays.Value);
            }
            if (AppSettings.IsFeatureEnabled(Feature.ExtendedTemplates)) {
                foreach (var jobTemplateMiscCost in jobTemplateTask.JobTemplateMiscCosts) {
                    // Passing jobTask sets the child's JobTask, which keeps these items out of the
                    // top-level filtered loops in ApplyJobTemplate.
                    job.AddNewJobMiscCost(jobTemplateMiscCost, jobTask);
                }
                foreach (var jobTemplateProduct in jobTemplateTask.JobTemplateProducts) {
                    job.AddNewJobProduct(jobTemplateProduct, jobTask);
                }
            }
            foreach (var jobTemplateTaskStaffMember in jobTemplateTask.JobTemplateTaskStaffMembers) {
                job.AddNewJobTaskStaffMember(jobTemplateTaskStaffMember, jobTask);
            }
            jobTask.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobTask.CreatedOn = AppContext.Current.GetNow();
        }
        /// <summary>
        /// IsNew is set on the link row; unlike the template version, this helper raises no change
        /// events and leaves that to ApplyJobTemplate.
        /// </summary>
        private static void AddNewJobStaffMember(this JobEntity job, StaffMemberEntity staffMember) {
            var jobStaffMember = new JobStaffMemberEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobStaffMembers.Add(jobStaffMember);
            jobStaffMember.Job = job;
            jobStaffMember.StaffMember = staffMember;
            jobStaffMember.IsNew = true;
        }
        /// <summary>
        /// A null jobTask makes a job-level product. Amount, CostAmount and GrossProfit are copied
        /// as stored values rather than recalculated.
        /// </summary>
        private static void AddNewJobProduct(this JobEntity job, JobTemplateProductEntity jobTemplateProduct, JobTaskEntity jobTask = null) {
            var jobProduct = new JobProductEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobProducts.Add(jobProduct);
            jobProduct.Job = job;
            jobProduct.JobTask = jobTask;
            jobProduct.Product = jobTemplateProduct.Product;
            jobProduct.Description = jobTemplateProduct.Description;
            jobProduct.Amount = jobTemplateProduct.Amount;
            jobProduct.ProductUnitCost = jobTemplateProduct.ProductUnitCost;
            jobProduct.Quantity = jobTemplateProduct.Quantity;
            jobProduct.UnitPrice = jobTemplateProduct.UnitPrice;
            jobProduct.CostAmount = jobTemplateProduct.CostAmount;
            jobProduct.GrossProfit = jobTemplateProduct.GrossProfit;
            jobProduct.SortOrder = jobTemplateProduct.SortOrder;
            jobProduct.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobProduct.CreatedOn = AppContext.Current.GetNow();
        }
        /// <summary>
        /// A null jobTask makes a job-level cost. Every input is copied before CalcTotals runs.
        /// </summary>
        private static void AddNewJobMiscCost(this JobEntity job, JobTemplateMiscCostEntity jobTemplateMiscCost, JobTaskEntity jobTask = null) {
            var jobMiscCost = new JobMiscCostEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobMiscCosts.Add(jobMiscCost);
            jobMiscCost.Job = job;
            jobMiscCost.JobTask = jobTask;
            jobMiscCost.Amount = jobTemplateMiscCost.Amount;
            jobMiscCost.Cost = jobTemplateMiscCost.Cost;
            jobMiscCost.CostAmount = jobTemplateMiscCost.CostAmount;
            jobMiscCost.Description = jobTemplateMiscCost.Description;
            jobMiscCost.GrossProfit = jobTemplateMiscCost.GrossProfit;
            jobMiscCost.SortOrder = jobTemplateMiscCost.SortOrder;
            jobMiscCost.Quantity = jobTemplateMiscCost.Quantity;
            jobMiscCost.TaxRateDescription = jobTemplateMiscCost.TaxRateDescription;
            jobMiscCost.TaxRatePercentage = jobTemplateMiscCost.TaxRatePercentage;
            jobMiscCost.UnitPrice = jobTemplateMiscCost.UnitPrice;
            // CalcTotals must stay after Quantity, UnitPrice, Cost and the tax fields are
            // assigned, or it would compute from unset values.
            jobMiscCost.CalcTotals();
            jobMiscCost.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobMiscCost.CreatedOn = AppContext.Current.GetNow();
        }
        /// <summary>
        /// Sets no CreatedBy or CreatedOn, unlike the other job child helpers.
        /// </summary>
        private static void AddNewJobTaskStaffMember(this JobEntity job, JobTemplateTaskStaffMemberEntity jobTemplateTaskStaffMember, JobTaskEntity jobTask = null) {
            var jobTaskStaffMember = new JobTaskStaffMemberEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTaskStaffMembers.Add(jobTaskStaffMember);
            jobTaskStaffMember.Job = job;
            jobTaskStaffMember.JobTask = jobTask;
            jobTaskStaffMember.StaffMember = jobTemplateTaskStaffMember.StaffMember;
        }
        /// <summary>
        /// Removes each listed child of the job from its context set. ToList takes a copy first, so
        /// each loop does not enumerate a collection that the removals may change.
        /// </summary>
        private static void ClearLists(this JobEntity job) {
            job.JobTaskStaffMembers.ToList().ForEach(e => MellatraDomainContext.Default.JobTaskStaffMembers.Remove(e));
            job.JobTasks.ToList().ForEach(e => MellatraDomainContext.Default.JobTasks.Remove(e));
            job.JobStaffMembers.ToList().ForEach(e => MellatraDomainContext.Default.JobStaffMembers.Remove(e));
            job.JobTimers.ToList().ForEach(e => MellatraDomainContext.Default.JobTimers.Remove(e));
            job.ScheduleItems.ToList().ForEach(e => MellatraDomainContext.Default.ScheduleItems.Remove(e));
            job.JobNotes.ToList().ForEach(e => MellatraDomainContext.Default.JobNotes.Remove(e));
            job.JobNoteAttachments.ToList().ForEach(e => MellatraDomainContext.Default.JobNoteAttachments.Remove(e));
            job.JobProducts.ToList().ForEach(e => MellatraDomainContext.Default.JobProducts.Remove(e));
            job.JobMiscCosts.ToList().ForEach(e => MellatraDomainContext.Default.JobMiscCosts.Remove(e));
            job.TimesheetEntries.ToList().ForEach(e => MellatraDomainContext.Default.TimesheetEntries.Remove(e));
        }
        /// <summary>
        /// Copies the job's fields and children into the template. It only adds children and never
        /// clears existing ones, so calling it on a template that already has children appends
        /// more.
        /// </summary>
        public static void CopyFromJob(this JobTemplateEntity jobTemplate, JobEntity job) {
            jobTemplate.Description = job.Description;
            jobTemplate.FormattedDescription = job.FormattedDescription;
            jobTemplate.Custom1 = job.Custom1;
            jobTemplate.Custom2 = job.Custom2;
            jobTemplate.Custom3 = job.Custom3;
            jobTemplate.Custom4 = job.Custom4;
            jobTemplate.TaxCalculationMethodId = job.TaxCalculationMethodId;
            jobTemplate.JobTypeId = job.JobTypeId;
            jobTemplate.JobType2Id = job.JobType2Id;
            // A job with no price group gives the template the system default instead of null.
            jobTemplate.PriceGroup = job.PriceGroup ?? AppContext.Current.SystemOptions.DefaultPriceGroup;
            if (AppSettings.IsFeatureEnabled(Feature.ExtendedTemplates)) {
                foreach (var jobNote in job.JobNotes) {
                    jobTemplate.AddJobTemplateNote(jobNote);
                }
            }
            // Each task copies its own task staff and, with ExtendedTemplates on, its task-bound
            // products and misc costs, which is why the loops below keep only items whose JobTask
            // is null.
            foreach (var jobTask in job.JobTasks) {
                jobTemplate.AddNewJobTemplateTask(jobTask);
            }
            foreach (var jobStaffMember in job.JobStaffMembers) {
                jobTemplate.AddNewJobTemplateStaffMember(jobStaffMember.StaffMember);
            }
            if (AppSettings.IsFeatureEnabled(Feature.ExtendedTemplates)) {
                foreach (var jobProduct in job.JobProducts.Where(jp => jp.JobTask == null)) {
                    jobTemplate.AddNewJobTemplateProduct(jobProduct);
                }
                foreach (var jobMiscCost in job.JobMiscCosts.Where(jmc => jmc.JobTask == null)) {
                    jobTemplate.AddNewJobTemplateMiscCost(jobMiscCost);
                }
            }
            // Task staff without a task are copied here regardless of the feature flag, matching
            // the ApplyJobTemplate side.
            foreach (var jobTaskStaffMember in job.JobTaskStaffMembers.Where(jtsm => jtsm.JobTask == null)) {
                jobTemplate.AddNewJobTemplateTaskStaffMember(jobTaskStaffMember);
            }
            jobTemplate.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobTemplate.CreatedOn = AppContext.Current.GetNow();
        }
        /// <summary>
        /// Mirror of AddNewJobProduct. A null jobTemplateTask makes a template-level product, and
        /// stored totals are copied without recalculation.
        /// </summary>
        private static void AddNewJobTemplateProduct(this JobTemplateEntity jobTemplate, JobProductEntity jobProduct, JobTemplateTaskEntity jobTemplateTask = null) {
            var jobTemplateProduct = new JobTemplateProductEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTemplateProducts.Add(jobTemplateProduct);
            jobTemplateProduct.JobTemplate = jobTemplate;
            jobTemplateProduct.JobTemplateTask = jobTemplateTask;
            jobTemplateProduct.Product = jobProduct.Product;
            jobTemplateProduct.Description = jobProduct.Description;
            jobTemplateProduct.Amount = jobProduct.Amount;
            jobTemplateProduct.ProductUnitCost = jobProduct.ProductUnitCost;
            jobTemplateProduct.Quantity = jobProduct.Quantity;
            jobTemplateProduct.UnitPrice = jobProduct.UnitPrice;
            jobTemplateProduct.CostAmount = jobProduct.CostAmount;
            jobTemplateProduct.GrossProfit = jobProduct.GrossProfit;
            jobTemplateProduct.SortOrder = jobProduct.SortOrder;
            jobTemplateProduct.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobTemplateProduct.CreatedOn = AppContext.Current.GetNow();
        }
        /// <summary>
        /// Links the same StaffMember entity to the template and, when given, to a template task;
        /// no audit fields are set.
        /// </summary>
        private static void AddNewJobTemplateTaskStaffMember(this JobTemplateEntity jobTemplate, JobTaskStaffMemberEntity jobTaskStaffMember, JobTemplateTaskEntity jobTemplateTask = null) {
            var jobTemplateTaskStaffMember = new JobTemplateTaskStaffMemberEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTemplateTaskStaffMembers.Add(jobTemplateTaskStaffMember);
            jobTemplateTaskStaffMember.JobTemplate = jobTemplate;
            jobTemplateTaskStaffMember.JobTemplateTask = jobTemplateTask;
            jobTemplateTaskStaffMember.StaffMember = jobTaskStaffMember.StaffMember;
        }
        /// <summary>
        /// Copies a job note and its attachments into the template. Each attachment is linked to
        /// both the template and the new template note.
        /// </summary>
        private static void AddJobTemplateNote(this JobTemplateEntity jobTemplate, JobNoteEntity jobNote) {
            var newJobTemplateNote = new JobTemplateNoteEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTemplateNotes.Add(newJobTemplateNote);
            newJobTemplateNote.Parent = jobTemplate;
            newJobTemplateNote.Note = jobNote.Note;
            newJobTemplateNote.NotifiedStaffMembers = jobNote.NotifiedStaffMembers;
            // As in AddJobNote, the explicit cast fails at runtime if the collection does not
            // implement this interface.
            foreach (var jobNoteAttachment in (IEnumerable<JobNoteAttachmentEntity>)jobNote.NoteAttachments) {
                var jobTemplateNoteAttachment = new JobTemplateNoteAttachmentEntity() { Id = Guid.NewGuid() };
                MellatraDomainContext.Default.JobTemplateNoteAttachments.Add(jobTemplateNoteAttachment);
                jobTemplateNoteAttachment.JobTemplate = jobTemplate;
                jobTemplateNoteAttachment.JobTemplateNote = newJobTemplateNote;
                jobTemplateNoteAttachment.Data = jobNoteAttachment.Data;
                jobTemplateNoteAttachment.FileName = jobNoteAttachment.FileName;
                jobTemplateNoteAttachment.FileSize = jobNoteAttachment.FileSize;
                jobTemplateNoteAttachment.DataBase64String = jobNoteAttachment.DataBase64String;
                jobTemplateNoteAttachment.CreatedBy = AppContext.Current.StaffMember.FullName;
                jobTemplateNoteAttachment.CreatedOn = AppContext.Current.GetNow();
            }
            newJobTemplateNote.CreatedBy = AppContext.Current.StaffMember.FullName;
            newJobTemplateNote.CreatedOn = AppContext.Current.GetNow();
        }
        /// <summary>
        /// Only the scalar fields shown are copied; the job task's DueDate is not converted back,
        /// so DueDateDays stays unset on tasks made here.
        /// </summary>
        private static void AddNewJobTemplateTask(this JobTemplateEntity jobTemplate, JobTaskEntity jobTask) {
            var jobTemplateTask = new JobTemplateTaskEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTemplateTasks.Add(jobTemplateTask);
            jobTemplateTask.JobTemplate = jobTemplate;
            jobTemplateTask.Description = jobTask.Description;
            jobTemplateTask.DisplayName = jobTask.DisplayName;
            jobTemplateTask.EstimatedCost = jobTask.EstimatedCost;
            jobTemplateTask.SortOrder = jobTask.SortOrder;
            // The task's products and misc costs are taken in full here, with no JobTask filter,
            // since they all belong to this task.
            if (AppSettings.IsFeatureEnabled(Feature.ExtendedTemplates)) {
                foreach (var jobTaskMiscCost in jobTask.JobMiscCosts) {
                    jobTemplate.AddNewJobTemplateMiscCost(jobTaskMiscCost, jobTemplateTask);
                }
                foreach (var jobTaskProduct in jobTask.JobProducts) {
                    jobTemplate.AddNewJobTemplateProduct(jobTaskProduct, jobTemplateTask);
                }
            }
            foreach (var jobTaskStaffMember in jobTask.JobTaskStaffMembers) {
                jobTemplate.AddNewJobTemplateTaskStaffMember(jobTaskStaffMember, jobTemplateTask);
            }
            jobTemplateTask.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobTemplateTask.CreatedOn = AppContext.Current.GetNow();
        }

        /// <summary>
        /// A null jobTemplateTask makes a template-level cost. CalcTotals runs only after all its
        /// inputs are assigned.
        /// </summary>
        private static void AddNewJobTemplateMiscCost(this JobTemplateEntity jobTemplate, JobMiscCostEntity jobMiscCost, JobTemplateTaskEntity jobTemplateTask = null) {
            var jobTemplateMiscCost = new JobTemplateMiscCostEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTemplateMiscCosts.Add(jobTemplateMiscCost);
            jobTemplateMiscCost.JobTemplate = jobTemplate;
            jobTemplateMiscCost.JobTemplateTask = jobTemplateTask;
            jobTemplateMiscCost.Amount = jobMiscCost.Amount;
            jobTemplateMiscCost.Cost = jobMiscCost.Cost;
            jobTemplateMiscCost.CostAmount = jobMiscCost.CostAmount;
            jobTemplateMiscCost.Description = jobMiscCost.Description;
            jobTemplateMiscCost.GrossProfit = jobMiscCost.GrossProfit;
            jobTemplateMiscCost.SortOrder = jobMiscCost.SortOrder;
            jobTemplateMiscCost.Quantity = jobMiscCost.Quantity;
            jobTemplateMiscCost.TaxRateDescription = jobMiscCost.TaxRateDescription;
            jobTemplateMiscCost.TaxRatePercentage = jobMiscCost.TaxRatePercentage;
            jobTemplateMiscCost.UnitPrice = jobMiscCost.UnitPrice;
            jobTemplateMiscCost.CalcTotals();
            jobTemplateMiscCost.CreatedBy = AppContext.Current.StaffMember.FullName;
            jobTemplateMiscCost.CreatedOn = AppContext.Current.GetNow();
        }
        /// <summary>
        /// Raises IsNewChanged and StaffCaptionChanged once per added staff member, whereas the job
        /// side raises its staff notifications once after the whole loop.
        /// </summary>
        private static void AddNewJobTemplateStaffMember(this JobTemplateEntity jobTemplate, StaffMemberEntity staffMember) {
            var jobTemplateStaffMember = new JobTemplateStaffMemberEntity() { Id = Guid.NewGuid() };
            MellatraDomainContext.Default.JobTemplateStaffMembers.Add(jobTemplateStaffMember);
            jobTemplateStaffMember.JobTemplate = jobTemplate;
            jobTemplateStaffMember.StaffMember = staffMember;
            jobTemplateStaffMember.IsNew = true;
            jobTemplate.RaiseIsNewChanged();
            jobTemplate.RaiseStaffCaptionChanged();
        }
    }
}
