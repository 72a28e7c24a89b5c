/*
 * Builds the child rows of a job service report in the default domain context.
 * AutoPopulateJobInfoToJobServiceReport reads the report's job after asking the server for its
 * detail, then adds tasks, timesheets, costs and notes, each section with its own sort orders.
 * Copy makes a new report and replays the source's rows through a second helper bound to that
 * copy. Both flows ask the server for a report number, and every row they create gets a fresh Guid
 * and the target report's id. Nothing is saved here.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// Fills a new service report from its job (description, tasks, time, materials and notes), or
    /// makes an unsaved copy of a report. Every item keeps the id of what it came from in
    /// ReferenceId; job note files are referenced, not copied.
    /// </summary>
    public class JobServiceReportAutoPopulateHelper
    {
        /// <summary>
        /// This is the report being filled, or the source when copying. AddCost, AddNote and
        /// AddNoteAttachment stamp its Id as ReportId on each row they create.
        /// </summary>
        private readonly JobServiceReportEntity _report;
        /// <summary>
        /// This only matters when auto-populating, because Copy carries over whatever staff names
        /// the source rows already hold.
        /// </summary>
        private readonly bool _isSoleTrader;

        private static MellatraDomainContext Context => MellatraDomainContext.Default;

        /// <summary>
        /// A sole trader did all the work, so staff names are left off the items.
        /// </summary>
        public JobServiceReportAutoPopulateHelper(JobServiceReportEntity report, bool isSoleTrader)
        {
            _report = report;
            _isSoleTrader = isSoleTrader;
        }

        /// <summary>
        /// Loads the job's latest detail, numbers the report and copies the job's work into it. When
        /// the job detail cannot be loaded, the report is filled from what the app already holds.
        /// </summary>
        public async Task<JobServiceReportEntity> AutoPopulateJobInfoToJobServiceReport()
        {
            var job = _report.Job;
            // A null detail is skipped. The attach happens before any of the job's collections are
            // read below.
            var jobDetail = await JobRequests.GetJobDetail(job.Id);
            jobDetail?.AttachToDomainContext(Context);

            // If the server returns no number, the report's number fields stay as they were.
            await SetNewNumber(_report);
            _report.Status = JobServiceReportStatus.Draft;
            // The customer's document format is used first; with no customer, or a customer with
            // no format, the system default applies.
            _report.DocumentFormat = job.Customer?.DocumentFormat ?? AppContext.Current.SystemOptions.DefaultDocumentFormat;
            _report.Description = job.Description;
            SetDefaultSectionPositions(_report);

            // Each section numbers its rows from 1: three tasks get 1, 2 and 3, and the timesheets
            // then start again at 1.
            var sortOrder = 1;
            foreach (var task in job.JobTasks)
            {
                Context.JobServiceReportTasks.Add(new JobServiceReportTaskEntity
                {
                    Id = Guid.NewGuid(),
                    ReportId = _report.Id,
                    ReferenceId = task.Id.ToString(),
                    Name = task.DisplayName,
                    Description = task.Description,
                    StaffMemberName = _isSoleTrader ? null : task.StaffCaption,
                    SortOrder = sortOrder++
                });
            }

            sortOrder = 1;
            // Timesheets are listed by start time, while tasks keep the job's own order.
            foreach (var entry in job.TimesheetEntries.OrderBy(e => e.StartTime))
            {
                Context.JobServiceReportTimesheets.Add(new JobServiceReportTimesheetEntity
                {
                    Id = Guid.NewGuid(),
                    ReportId = _report.Id,
                    ReferenceId = entry.Id.ToString(),
                    StaffMemberName = _isSoleTrader ? null : entry.StaffMember?.FullName,
                    StartTime = entry.StartTime,
                    EndTime = entry.EndTime,
                    Notes = entry.Notes,
                    SortOrder = sortOrder++
                });
            }

            // Products and misc costs share one counter, with products first: two products and one
            // misc cost get 1, 2 and 3.
            sortOrder = 1;
            foreach (var product in job.JobProducts)
            {
                AddCost(product.Id.ToString(), EstimateLineCostType.Product, product.Description, product.Quantity, sortOrder++);
            }

            foreach (var miscCost in job.JobMiscCosts)
            {
                AddCost(miscCost.Id.ToString(), EstimateLineCostType.Misc, miscCost.Description, miscCost.Quantity, sortOrder++);
            }

            sortOrder = 1;
            // Notes go oldest first. Each note takes the job attachments whose JobNoteId matches
            // it, so an attachment tied to no listed note is left out.
            foreach (var jobNote in job.JobNotes.OrderBy(n => n.CreatedOn))
            {
                var note = AddNote(jobNote.Id.ToString(), jobNote.Note, sortOrder++);
                foreach (var attachment in job.JobNoteAttachments.Where(a => a.JobNoteId == jobNote.Id))
                {
                    AddNoteAttachment(note, Guid.NewGuid(), attachment.Id.ToString(), attachment.FileName, attachment.FileSize);
                }
            }

            // This is the same instance passed to the constructor, now with its rows added to the
            // context.
            return _report;
        }

        /// <summary>
        /// A new draft with its own number holding the same sections and items. Attachments that
        /// carry their own file get a new id; the pairs of old and new ids are returned so the
        /// files can be copied on the server once the copy is saved.
        /// </summary>
        public async Task<JobServiceReportCopyResult> Copy()
        {
            var source = _report;
            // The copy is dated now and credited to the current staff member, not to the source's
            // creator.
            var copy = new JobServiceReportEntity
            {
                Id = Guid.NewGuid(),
                ReportDate = DateTime.Now,
                CreatedOn = DateTime.Now,
                CreatedByStaffMemberId = AppContext.Current.StaffMember.Id,
                Status = JobServiceReportStatus.Draft
            };
            Context.JobServiceReports.Add(copy);
            // The copy belongs to the source's job, so carried-over ReferenceIds still point at
            // that job's items.
            copy.Job = source.Job;
            copy.DocumentFormatId = source.DocumentFormatId;
            await SetNewNumber(copy);

            copy.Description = source.Description;
            copy.Terms = source.Terms;
            // Section order and visibility are taken over as they are, so the copy lays out like
            // the source.
            copy.DescriptionsSectionPosition = source.DescriptionsSectionPosition;
            copy.TasksSectionPosition = source.TasksSectionPosition;
            copy.TimesheetsSectionPosition = source.TimesheetsSectionPosition;
            copy.CostsSectionPosition = source.CostsSectionPosition;
            copy.NotesSectionPosition = source.NotesSectionPosition;
            copy.TermsSectionPosition = source.TermsSectionPosition;
            copy.ShowDescriptionSection = source.ShowDescriptionSection;
            copy.ShowTasksSection = source.ShowTasksSection;
            copy.ShowTimesheetsSection = source.ShowTimesheetsSection;
            copy.ShowCostsSection = source.ShowCostsSection;
            copy.ShowNotesSection = source.ShowNotesSection;
            copy.ShowTermsSection = source.ShowTermsSection;

            // This helper is bound to the copy, so AddCost, AddNote and AddNoteAttachment stamp
            // the copy's id rather than the source's.
            var copyHelper = new JobServiceReportAutoPopulateHelper(copy, _isSoleTrader);
            // Task rows keep the source's ReferenceId, sort order and staff name; only Id and
            // ReportId are new.
            foreach (var task in source.JobServiceReportTasks.ToList())
            {
                Context.JobServiceReportTasks.Add(new JobServiceReportTaskEntity
                {
                    Id = Guid.NewGuid(), ReportId = copy.Id, ReferenceId = task.ReferenceId, Name = task.Name,
                    Description = task.Description, StaffMemberName = task.StaffMemberName, SortOrder = task.SortOrder
                });
            }

            // Copied timesheets also carry Date, which the auto-populate flow never sets.
            foreach (var timesheet in source.JobServiceReportTimesheets.ToList())
            {
                Context.JobServiceReportTimesheets.Add(new JobServiceReportTimesheetEntity
                {
                    Id = Guid.NewGuid(), ReportId = copy.Id, ReferenceId = timesheet.ReferenceId, StaffMemberName = timesheet.StaffMemberName,
                    StartTime = timesheet.StartTime, EndTime = timesheet.EndTime, Date = timesheet.Date, Notes = timesheet.Notes, SortOrder = timesheet.SortOrder
                });
            }

            foreach (var cost in source.JobServiceReportCosts.ToList())
            {
                copyHelper.AddCost(cost.ReferenceId, cost.CostType, cost.Description, cost.Quantity, cost.SortOrder);
            }

            var attachmentsToCopy = new List<JobServiceReportCopyAttachmentIdentifier>();
            foreach (var sourceNote in source.JobServiceReportNotes.ToList())
            {
                // The new note gets a new id, and the attachments below hang off that new id.
                var note = copyHelper.AddNote(sourceNote.ReferenceId, sourceNote.Note, sourceNote.SortOrder);
                // Attachments are matched to their source note by ReportNoteId.
                foreach (var attachment in source.JobServiceReportNoteAttachments.Where(a => a.ReportNoteId == sourceNote.Id).ToList())
                {
                    var copiedAttachment = copyHelper.AddNoteAttachment(note, Guid.NewGuid(), attachment.ReferenceId, attachment.FileName, attachment.FileSize);
                    // A referenced attachment points at a job note file through ReferenceId and
                    // needs no server copy; any other attachment adds a source-target pair. For
                    // example, a note with one referenced attachment and one with its own file
                    // adds one pair.
                    if (!attachment.IsReferencedAttachment)
                    {
                        attachmentsToCopy.Add(new JobServiceReportCopyAttachmentIdentifier { SourceId = attachment.Id.ToString(), TargetId = copiedAttachment.Id.ToString() });
                    }
                }
            }

            return new JobServiceReportCopyResult { Report = copy, AttachmentsToCopy = attachmentsToCopy };
        }

        /// <summary>
        /// Both flows use this, and the number and sequence are applied together or not at all.
        /// </summary>
        private static async Task SetNewNumber(JobServiceReportEntity report)
        {
            var number = await JobServiceReportRequests.GetReportNumber();
            if (number != null)
            {
                report.ReportNumber = number.Number;
                report.NumberSequence = number.Sequence;
            }
        }

        /// <summary>
        /// Sections are listed in the overview's order; terms always come last.
        /// </summary>
        private static void SetDefaultSectionPositions(JobServiceReportEntity report)
        {
            report.DescriptionsSectionPosition = 1;
            report.TasksSectionPosition = 2;
            report.TimesheetsSectionPosition = 3;
            report.CostsSectionPosition = 4;
            report.NotesSectionPosition = 5;
            report.TermsSectionPosition = 6;
        }

        /// <summary>
        /// costType and quantity are stored as given, null included.
        /// </summary>
        private void AddCost(string referenceId, int? costType, string description, decimal? quantity, int sortOrder)
        {
            Context.JobServiceReportCosts.Add(new JobServiceReportCostEntity
            {
                Id = Guid.NewGuid(),
                ReportId = _report.Id,
                ReferenceId = referenceId,
                CostType = costType,
                Description = description,
                Quantity = quantity,
                SortOrder = sortOrder
            });
        }

        /// <summary>
        /// CreatedOn and CreatedBy are always the current time and staff member, so copied notes do
        /// not keep the source's values.
        /// </summary>
        private JobServiceReportNoteEntity AddNote(string referenceId, string text, int sortOrder)
        {
            var note = new JobServiceReportNoteEntity
            {
                Id = Guid.NewGuid(),
                ReportId = _report.Id,
                ReferenceId = referenceId,
                Note = text,
                SortOrder = sortOrder,
                CreatedOn = DateTime.Now,
                CreatedBy = AppContext.Current.StaffMember.FullName
            };
            Context.JobServiceReportNotes.Add(note);
            return note;
        }

        /// <summary>
        /// The caller chooses the id; Copy reads it back from the returned entity to build the
        /// source-target pair.
        /// </summary>
        private JobServiceReportNoteAttachmentEntity AddNoteAttachment(JobServiceReportNoteEntity note, Guid id, string referenceId, string fileName, int? fileSize)
        {
            var attachment = new JobServiceReportNoteAttachmentEntity
            {
                Id = id,
                ReportId = _report.Id,
                ReportNoteId = note.Id,
                ReferenceId = referenceId,
                FileName = fileName,
                FileSize = fileSize,
                CreatedOn = DateTime.Now,
                CreatedBy = AppContext.Current.StaffMember.FullName
            };
            Context.JobServiceReportNoteAttachments.Add(attachment);
            return attachment;
        }
    }
}
