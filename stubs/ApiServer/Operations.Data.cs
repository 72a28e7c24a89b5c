// Stands in for the API server's data operations: SubmitChanges writes the change sets into the
// company's store; lists, searches and details read it back with the related entities, in the
// shapes of the app's *ListData and *DetailData classes (a list property per entity type); files of attachments
// and of forms' fields.
using System.Text;
using Newtonsoft.Json.Linq;
using SkiaSharp;
using UglyToad.PdfPig;
using UglyToad.PdfPig.DocumentLayoutAnalysis.TextExtractor;

namespace ApiServer
{
    public partial class Operations
    {
        private static readonly string[] AttachmentData = { "DataBase64String", "Data" };

        /// <summary>
        /// Each "{X}EntityChangeSets" list holds {CurrentEntity, OriginalEntity}; the current entity's
        /// EntityState says added (2), deleted (3) or modified (4). Files sent with attachments are kept
        /// apart from the entity (a form's Data is its body and stays), which says whether a preview can be made.
        /// </summary>
        private object SubmitChanges(Call call)
        {
            var results = new List<object>();
            if (call.Body is not JObject body)
            {
                return Reply.Error(400);
            }
            // A staff member given a user name that another login has is refused, and nothing is stored.
            if ((body["StaffMemberEntityChangeSets"] as JArray ?? []).Select(c => c["CurrentEntity"] as JObject)
                .FirstOrDefault(s => s != null && NewLoginName(s) is string name && _store.FindLogin(name) != null) is JObject taken)
            {
                return new[] { new { EntityClassName = "JalneTia.StaffMemberEntity", EntityKey = taken["Id"], ValidationResults = new[] { new { ErrorMessage = "This user name is already in use.", MemberNames = new[] { "UserName" } } } } };
            }
            foreach (var property in body.Properties().Where(p => p.Name.EndsWith("ChangeSets") && p.Value is JArray))
            {
                var type = property.Name[..^"ChangeSets".Length];
                foreach (var changeSet in ((JArray)property.Value).OfType<JObject>())
                {
                    if (changeSet["CurrentEntity"] is not JObject entity || Store.KeyOf(entity) is not string key)
                    {
                        continue;
                    }
                    if (entity.Value<int?>("EntityState") == 3)
                    {
                        call.Company.Set(type).Remove(key);
                        _store.Data.Files.Remove(key);
                    }
                    else
                    {
                        foreach (var name in type.EndsWith("AttachmentEntity") ? AttachmentData : [])
                        {
                            if (entity[name] is JValue { Type: JTokenType.String } data)
                            {
                                _store.Data.Files[key] = (string)data;
                                entity[name] = null;
                            }
                        }
                        if (entity.Value<string>("TemporaryAttachmentId") is string tempId && _store.Data.Files.Remove(tempId, out var uploaded))
                        {
                            _store.Data.Files[key] = uploaded;
                        }
                        if (entity["PreviewAvailable"] != null && _store.Data.Files.TryGetValue(key, out var file))
                        {
                            // The app asks for a preview only when the attachment says that one can be made.
                            entity["PreviewAvailable"] = PreviewImage(Convert.FromBase64String(file)) != null;
                        }
                        entity.Remove("TemporaryPath");
                        entity["EntityState"] = 1;
                        // Stands in for the invitation e-mail: a staff member with a user name and no login gets one to the company, with a
                        // temporary password written to this server's console, which they are asked to change at their first sign-in.
                        if (type == "StaffMemberEntity" && NewLoginName(entity) is string userName)
                        {
                            var password = Guid.NewGuid().ToString("N")[..10];
                            var login = _store.AddLogin(userName, password, call.Company.Id);
                            login.ChangePassword = true;
                            entity["LoginId"] = login.Id.ToString();
                            Console.WriteLine($"ApiServer: temporary password for {userName}: {password}");
                        }
                        call.Company.Put(type, entity);
                        if (type == "ScheduleItemEntity")
                        {
                            ShareScheduleItem(call.Company, entity);
                        }
                    }
                    results.Add(new { EntityClassName = "JalneTia." + type, EntityKey = entity["Id"] });
                }
            }
            call.Changed = true;
            return results;
        }

        /// <summary>The user name of a staff member sent with no login; null when no login is to be made.</summary>
        private static string NewLoginName(JObject staff) =>
            staff.Value<string>("LoginId") == null && !string.IsNullOrWhiteSpace(staff.Value<string>("UserName")) ? staff.Value<string>("UserName").Trim() : null;

        private IEnumerable<JObject> Matching(Call call, string type)
        {
            var entities = call.Company.All(type);
            var search = (call.Get("SearchText") ?? call.Get("SearchQuery"))?.ToString();
            if (!string.IsNullOrWhiteSpace(search))
            {
                bool Holds(string text) => text?.Contains(search.Trim(), StringComparison.OrdinalIgnoreCase) == true;
                // A job is found by its customer's name too, which the job list shows.
                entities = entities.Where(e => e.Properties().Any(p => p.Value.Type == JTokenType.String && p.Name != "Id" && !p.Name.EndsWith("Id") && Holds((string)p.Value))
                                               || type == "JobEntity" && Holds(call.Company.Find("CustomerEntity", e.Value<string>("CustomerId"))?.Value<string>("CustomerName")));
            }

            // Customers, suppliers, products and their categories are listed active (0) or archived (1); products all (2).
            var filter = call.GetEndingWith("Filter");
            if (filter != null && type is "CustomerEntity" or "SupplierEntity" or "ProductEntity" or "ProductGroupEntity" && int.TryParse(filter.ToString(), out var archived) && archived is 0 or 1)
            {
                entities = entities.Where(e => (e.Value<bool?>("IsArchived") ?? false) == (archived == 1));
            }

            // A list asked for one parent's records (an estimate list for a job) names it as {X}Id.
            if (call.Body is JObject parameters)
            {
                var sample = call.Company.All(type).FirstOrDefault();
                foreach (var parameter in parameters.Properties().Where(p => p.Name.EndsWith("Id", StringComparison.OrdinalIgnoreCase) && Guid.TryParse(p.Value.ToString(), out _)))
                {
                    var property = sample?.Properties().FirstOrDefault(p => string.Equals(p.Name, parameter.Name, StringComparison.OrdinalIgnoreCase))?.Name;
                    if (property != null && property != "Id")
                    {
                        var value = parameter.Value.ToString();
                        entities = entities.Where(e => e.Value<string>(property) == value);
                    }
                }
            }

            if (type == "JobEntity")
            {
                entities = FilterJobs(call, entities);
            }
            // The invoice and quote lists' tabs.
            if (type == "InvoiceEntity" && call.Get("InvoiceStatusFilter") is JToken invoiceTab)
            {
                entities = entities.Where(i => InInvoiceTab(i, call.Int(invoiceTab, -1)));
            }
            if (type == "EstimateEntity" && call.Get("settingsFilter") is JToken estimateTab)
            {
                entities = entities.Where(e => InEstimateTab(e, call.Int(estimateTab, -1)));
            }
            // The purchases list's tabs: a purchase order's Draft, Unbilled and Billed, a supplier invoice's Draft, Approved
            // and sent, are its Status 1 to 3; 3 is All.
            if (type is "PurchaseOrderEntity" or "SupplierInvoiceEntity" && call.Int(call.Get("Filter"), -1) is var purchaseTab and >= 0 and < 3)
            {
                entities = entities.Where(e => e.Value<int?>("Status") == purchaseTab + 1);
            }
            return entities;
        }

        /// <summary>
        /// The app's InvoiceListFilter tabs 0 Draft, 1 Unpaid, 2 Paid, 3 Overdue and 5 Cancelled by its InvoiceStatus
        /// (1 draft, 2 approved, 3 cancelled), payment and due date; any other tab is all. The dashboard counts by them.
        /// </summary>
        private static bool InInvoiceTab(JObject invoice, int tab)
        {
            var status = invoice.Value<int?>("Status");
            var unpaid = status == 2 && invoice.Value<bool?>("IsFullyPaid") != true;
            return tab switch
            {
                0 => status == 1,
                1 => unpaid,
                2 => status == 2 && !unpaid,
                3 => unpaid && When(invoice["DueDate"]) < DateTime.UtcNow.Date,
                5 => status == 3,
                _ => true
            };
        }

        /// <summary>
        /// The app's EstimateListFilter tabs 0 Draft, 1 AwaitingAcceptance, 2 Accepted and 3 Cancelled are its
        /// EstimateStatus 1 to 4; 4 is All. The dashboard counts by them.
        /// </summary>
        private static bool InEstimateTab(JObject estimate, int tab) => tab is < 0 or > 3 || estimate.Value<int?>("Status") == tab + 1;

        private static HashSet<string> ActiveJobStatuses(CompanyData company) =>
            company.All("JobStatusEntity").Where(s => s.Value<bool?>("IsActiveStatus") == true).Select(s => Store.KeyOf(s)).ToHashSet();

        private IEnumerable<JObject> FilterJobs(Call call, IEnumerable<JObject> jobs)
        {
            var company = call.Company;
            var staff = call.List("AssignedStaffMembers").Concat(call.List("StaffMemberIds")).ToHashSet();
            var included = call.List("JobStatusFiltersIncluded").ToHashSet();
            var excluded = call.List("JobStatusFiltersExcluded").ToHashSet();
            var jobTypes = call.List("JobTypes").ToHashSet();
            var assigned = company.All("JobStaffMemberEntity").ToList();
            var active = ActiveJobStatuses(company);
            var filter = call.Int(call.Get("filter"), -1);

            bool AssignedTo(JObject job, bool onlyNew) => assigned.Any(a => a.Value<string>("JobId") == Store.KeyOf(job)
                                                                       && staff.Contains(a.Value<string>("StaffMemberId")) && (!onlyNew || a.Value<bool?>("IsNew") == true));
            // The map's JobListFilter tabs AllActive (3) and All (4) list every staff member's jobs.
            if (staff.Count > 0 && filter is not (3 or 4))
            {
                jobs = jobs.Where(j => AssignedTo(j, filter == 0 || call.Get("NewJobs")?.Type == JTokenType.Boolean && (bool)call.Get("NewJobs")));
            }
            if (included.Count > 0)
            {
                jobs = jobs.Where(j => included.Contains(j.Value<string>("JobStatusId")));
            }
            if (excluded.Count > 0)
            {
                jobs = jobs.Where(j => !excluded.Contains(j.Value<string>("JobStatusId")));
            }
            if (jobTypes.Count > 0)
            {
                jobs = jobs.Where(j => jobTypes.Contains(j.Value<string>("JobTypeId")));
            }
            if (filter is 1 or 2 or 3)
            {
                jobs = jobs.Where(j => active.Contains(j.Value<string>("JobStatusId")));
            }

            // A date range (Today, Tomorrow, ...) lists the jobs with an appointment in it; the app sends
            // DateTime.MinValue and MaxValue for none.
            var (from, to) = (When(call.Get("FromDate")), When(call.Get("ToDate")));
            if (from > DateTime.MinValue || to < DateTime.MaxValue.Date)
            {
                var booked = Overlapping(company.All("ScheduleItemEntity"), from, to, "StartTime", "EndTime")
                    .Where(s => When(s["StartTime"]) < to).Select(s => s.Value<string>("JobId")).ToHashSet();
                jobs = jobs.Where(j => booked.Contains(Store.KeyOf(j)));
            }
            return jobs;
        }

        /// <summary>
        /// Names sort by name; documents newest first.
        /// </summary>
        private static IEnumerable<JObject> Sorted(Call call, IEnumerable<JObject> entities, string type)
        {
            if (type == "JobEntity")
            {
                // The app's JobListSortId: 1 and 2 by job number, 3 and 4 by the first appointment (jobs with none last).
                var sort = call.Int(call.Get("SortDefinitionId"), 2);
                var starts = call.Company.All("ScheduleItemEntity").GroupBy(s => s.Value<string>("JobId") ?? "").ToDictionary(g => g.Key, g => g.Min(s => When(s["StartTime"])));
                DateTime? Start(JObject job) => starts.GetValueOrDefault(Store.KeyOf(job));
                return sort switch
                {
                    1 => entities.OrderBy(j => j.Value<int?>("JobSequence")),
                    3 => entities.OrderBy(j => Start(j) == null).ThenBy(Start),
                    4 => entities.OrderBy(j => Start(j) == null).ThenByDescending(Start),
                    _ => entities.OrderByDescending(j => j.Value<int?>("JobSequence"))
                };
            }
            var name = type[..^6] + "Name";
            var sample = entities.FirstOrDefault();
            if (sample?[name] != null || sample?["Name"] != null)
            {
                return entities.OrderBy(e => (e.Value<string>(name) ?? e.Value<string>("Name"))?.ToLowerInvariant());
            }
            return entities.OrderByDescending(e => e.Value<string>("CreatedOn")).ThenByDescending(e => e.Value<string>(type[..^6] + "Sequence"));
        }

        /// <summary>
        /// A page of the type's entities with the entities they refer to and those that refer to them:
        /// {"Customers": [...], "TotalCustomers": n, "CustomerLocations": [...], ...}.
        /// </summary>
        private JObject List(Call call, string type, int defaultPageSize, Func<JObject, bool> where = null)
        {
            var all = Sorted(call, Matching(call, type).Where(where ?? (_ => true)), type).ToList();
            var pageSize = call.Int(call.GetEndingWith("PageSize"), defaultPageSize);
            var pageIndex = call.Int(call.GetEndingWith("PageIndex"), 0);
            var page = pageSize > 0 ? all.Skip(pageIndex * pageSize).Take(pageSize).ToList() : all;
            var json = Answer(call, type, page, all.Count);
            if (type == "EstimateTemplateEntity")
            {
                // EstimateTemplateListData reads its total under this name.
                json["TotalEstimates"] = all.Count;
            }
            return json;
        }

        /// <summary>
        /// What refers to the listed entities (a job's staff rows) and what they all refer to, through every level
        /// (an appointment's job, the job's customer, the staff).
        /// </summary>
        private static Bag Related(CompanyData company, List<JObject> entities)
        {
            var bag = new Bag();
            bag.AddRange(Store.Children(company, entities.Select(Store.KeyOf).ToHashSet()));
            var added = bag.Entities.Concat(entities).ToList();
            while (added.Count > 0)
            {
                var known = bag.Entities.Concat(entities).ToHashSet();
                var parents = Store.Parents(company, added).Where(p => !known.Contains(p.Entity)).ToList();
                bag.AddRange(parents);
                added = parents.Select(p => p.Entity).ToList();
            }
            return bag;
        }

        /// <summary>
        /// One entity with what refers to it (two levels: a job's notes and their attachments) and
        /// what those refer to (its customer, staff members, products); null when it is not stored.
        /// </summary>
        private object Detail(Call call, string type, string key)
        {
            var root = call.Company.Find(type, key);
            if (root == null)
            {
                return null;
            }
            var bag = new Bag();
            var children = Store.Children(call.Company, new HashSet<string> { key }).Where(c => c.Type != type).ToList();
            var grandChildren = Store.Children(call.Company, children.Select(c => Store.KeyOf(c.Entity)).ToHashSet()).Where(c => c.Type != type);
            bag.AddRange(children);
            bag.AddRange(grandChildren);
            bag.AddRange(Store.Parents(call.Company, bag.Entities.Append(root)));
            bag.Add(type, root);
            var json = bag.ToJson(call.Company, NestedLists.GetValueOrDefault(type[..^6]), true);
            if (type == "StaffMemberEntity")
            {
                // StaffMemberDetailData carries the member's device authentication flags beside the entity.
                json["DeviceAuthenticationEnabled"] = root.Value<bool?>("DeviceAuthenticationEnabled") ?? false;
                json["DeviceAuthenticationSetupCompleted"] = root.Value<bool?>("DeviceAuthenticationSetupCompleted") ?? false;
            }
            return json;
        }

        private object Delete(Call call, string type)
        {
            var key = call.Id(type[..^6]);
            if (call.Company.Find(type, key) == null)
            {
                return Reply.Error(404);
            }
            if (Store.Children(call.Company, new HashSet<string> { key }).Any())
            {
                return Reply.Error(403, new { ErrorMessage = "This record is in use and cannot be deleted." });
            }
            call.Company.Set(type).Remove(key);
            call.Changed = true;
            return true;
        }

        /// <summary>
        /// The next number from the system options' {X}Prefix and {X}NextSequence.
        /// </summary>
        private object NextNumber(Call call, string name)
        {
            var options = call.Company.SystemOptions;
            var sequence = int.TryParse(options.Value<string>(name + "NextSequence"), out var next) ? next : 1;
            options[name + "NextSequence"] = (sequence + 1).ToString();
            call.Changed = true;
            var number = options.Value<string>(name + "Prefix") + sequence;
            return name == "Estimate" ? new { Number = number, Sequence = sequence, Version = 1 } : new { Number = number, Sequence = sequence };
        }

        /// <summary>
        /// A number given out and not used goes back when it was the last one given.
        /// </summary>
        private object ReturnNumber(Call call, string name)
        {
            var options = call.Company.SystemOptions;
            var returned = call.Int(call.Get("sequence") ?? call.GetEndingWith("Sequence") ?? call.Get("sequenceNumber"), -1);
            if (int.TryParse(options.Value<string>(name + "NextSequence"), out var next) && returned == next - 1)
            {
                options[name + "NextSequence"] = returned.ToString();
                call.Changed = true;
            }
            return true;
        }

        private object NextEstimateVersion(Call call)
        {
            var sequence = call.Int(call.Get("estimateSequence"), 0);
            var version = call.Company.All("EstimateEntity").Where(e => e.Value<int?>("EstimateSequence") == sequence).Select(e => e.Value<int?>("EstimateVersion") ?? 1).DefaultIfEmpty(0).Max() + 1;
            return new { Number = $"{call.Company.SystemOptions.Value<string>("EstimatePrefix")}{sequence}-{version}", Sequence = sequence, Version = version };
        }

        /// <summary>
        /// The latest distinct note texts of the type.
        /// </summary>
        private object RecentNotes(Call call, string noteType)
        {
            return call.Company.All(noteType).OrderByDescending(n => n.Value<string>("CreatedOn"))
                .Select(n => n.Value<string>("Note")).Where(n => !string.IsNullOrWhiteSpace(n)).Distinct().Take(10).ToList();
        }

        private object Dashboard(Call call)
        {
            var company = call.Company;
            var staffId = call.Id();
            var active = ActiveJobStatuses(company);
            var mine = company.All("JobStaffMemberEntity").Where(a => a.Value<string>("StaffMemberId") == staffId).ToList();
            var myJobs = company.All("JobEntity").Where(j => mine.Any(a => a.Value<string>("JobId") == Store.KeyOf(j))).ToList();
            var today = DateTime.UtcNow.Date;
            var todays = company.All("ScheduleItemEntity").Where(s => When(s["StartTime"])?.Date == today).Select(s => s.Value<string>("JobId")).ToHashSet();
            var invoices = company.All("InvoiceEntity").ToList();
            var estimates = company.All("EstimateEntity").ToList();
            var jobs = Related(company, myJobs).ToJson(company, null, false);
            SetList(jobs, "Jobs", new JArray(myJobs.Where(j => active.Contains(j.Value<string>("JobStatusId")))));
            jobs["TotalJobs"] = ((JArray)jobs["Jobs"]).Count;
            return new
            {
                JobSummaryData = new
                {
                    NewJobsTotal = mine.Count(a => a.Value<bool?>("IsNew") == true),
                    TodaysJobsTotal = myJobs.Count(j => todays.Contains(Store.KeyOf(j))),
                    ActiveJobsTotal = myJobs.Count(j => active.Contains(j.Value<string>("JobStatusId")))
                },
                // As the lists' Draft, Unpaid and Overdue tabs, and the quotes' Draft and AwaitingAcceptance, which these open.
                InvoiceSummaryData = new
                {
                    DraftTotal = invoices.Count(i => InInvoiceTab(i, 0)),
                    UnpaidTotal = invoices.Count(i => InInvoiceTab(i, 1)),
                    OverdueTotal = invoices.Count(i => InInvoiceTab(i, 3))
                },
                EstimateSummaryData = new
                {
                    DraftTotal = estimates.Count(e => InEstimateTab(e, 0)),
                    AwaitingAcceptanceTotal = estimates.Count(e => InEstimateTab(e, 1))
                },
                EnquirySummaryData = new
                {
                    ToDoEnquiriesTotal = company.All("EnquiryEntity").Count(IsToDo),
                    DoneEnquiriesTotal = company.All("EnquiryEntity").Count(e => !IsToDo(e))
                },
                Jobs = jobs
            };
        }

        // To-do list: TaskItemEntity with its TaskStaffMemberEntity rows and category.

        private object TaskList(Call call)
        {
            var company = call.Company;
            var staffId = company.StaffMemberOf(call.Session.LoginId)?.Value<string>("Id");
            var assignments = company.All("TaskStaffMemberEntity").ToList();
            var mine = company.All("TaskItemEntity").Where(t => t.Value<string>("CreatedBy") == staffId
                                                                || assignments.Any(a => a.Value<string>("TaskItemId") == Store.KeyOf(t) && a.Value<string>("StaffMemberId") == staffId)).ToList();
            var done = call.Int(call.Get("Filter"), 0) == 1;
            var tasks = mine.Where(t => (t.Value<string>("CompletedOn") != null) == done)
                .OrderBy(t => t.Value<string>("DueDate") ?? "9999").ThenByDescending(t => t.Value<string>("CreatedOn")).ToList();
            var pageSize = call.Int(call.Get("PageSize"), 0);
            var page = pageSize > 0 ? tasks.Skip(call.Int(call.Get("PageIndex"), 0) * pageSize).Take(pageSize) : tasks;
            return new
            {
                TaskItems = page.Select(t => TaskItem(company, t)).ToList(),
                TotalToDoTasks = mine.Count(t => t.Value<string>("CompletedOn") == null),
                TotalDoneTasks = mine.Count(t => t.Value<string>("CompletedOn") != null)
            };
        }

        private static object TaskItem(CompanyData company, JObject task)
        {
            if (task == null)
            {
                return null;
            }
            var item = (JObject)task.DeepClone();
            item.Remove("EntityState");
            item.Remove("TaskCategoryId");
            item["TaskCategory"] = company.Find("TaskCategoryEntity", task.Value<string>("TaskCategoryId"));
            item["TaskStaffMembers"] = new JArray(company.All("TaskStaffMemberEntity").Where(a => a.Value<string>("TaskItemId") == Store.KeyOf(task)));
            return item;
        }

        private object SetTaskCompleted(Call call, string completedOn)
        {
            var task = call.Company.Find("TaskItemEntity", call.Id());
            if (task == null)
            {
                return Reply.Error(404);
            }
            task["CompletedOn"] = completedOn;
            call.Changed = true;
            return TaskItem(call.Company, task);
        }

        // Files

        private object UploadTemporaryFile(Call call)
        {
            if (call.File == null)
            {
                return Reply.Error(400);
            }
            using var memory = new MemoryStream();
            call.File.CopyTo(memory);
            var id = Guid.NewGuid();
            _store.Data.Files[id.ToString()] = Convert.ToBase64String(memory.ToArray());
            call.Changed = true;
            return new { TemporaryAttachmentId = id };
        }

        /// <summary>
        /// The file of an attachment, found by the attachment's id or by its note's id; its thumbnail or preview is an image
        /// of it, or none.
        /// </summary>
        private object DownloadAttachment(Call call)
        {
            var id = call.Text("id");
            var attachment = call.Company.Entities.Where(s => s.Key.EndsWith("AttachmentEntity")).SelectMany(s => s.Value.Values)
                .FirstOrDefault(a => Store.KeyOf(a) == id || a.Properties().Any(p => p.Name.EndsWith("NoteId") && (string)p.Value == id));
            if (attachment == null || !_store.Data.Files.TryGetValue(Store.KeyOf(attachment), out var data))
            {
                return Reply.Error(404);
            }
            var file = Convert.FromBase64String(data);
            var name = attachment.Value<string>("FileName") ?? Store.KeyOf(attachment);
            if (call.Text("downloadSize") is "Thumbnail" or "Preview")
            {
                return PreviewImage(file) is byte[] image ? new Reply { File = image, FileName = name + ".png", ContentType = "image/png" }
                    : Reply.Error(404, new { ErrorMessage = "No preview is available for this file." });
            }
            return new Reply { File = file, FileName = name };
        }

        /// <summary>
        /// The PDF a service report (the app's AttachmentType 7) or form (8) is sent as: its file name and size.
        /// </summary>
        private object AttachmentInfo(Call call)
        {
            var type = call.Int(call.Get("AttachmentType"), 0) switch { 7 => "JobServiceReportEntity", 8 => "FormEntity", _ => null };
            if (type == null || Document(call, type, false) is not Reply { File: not null } pdf)
            {
                return Reply.Error(404);
            }
            var document = call.Company.Find(type, call.Text("AttachmentId"));
            var name = (document.Value<string>("SerialNumber") ?? document.Value<string>("ReportNumber") ?? Store.KeyOf(document)) + ".pdf";
            return new { FileName = name, FileSize = pdf.File.Length, DisplayName = name };
        }

        /// <summary>A file of a form's field (a signature) is kept by form, field, sub-field and file name.</summary>
        private static string FormFileKey(Call call) => string.Join("/", call.Text("FormId"), call.Text("FieldId"), call.Text("SubFieldId"), call.Text("FileName"));

        private object UploadFormAttachment(Call call)
        {
            if (call.Company.Find("FormEntity", call.Text("FormId")) == null || call.Text("DataBase64String") is not string data)
            {
                return Reply.Error(404);
            }
            _store.Data.Files[FormFileKey(call)] = data;
            call.Changed = true;
            return true;
        }

        private object DownloadFormAttachment(Call call) => _store.Data.Files.TryGetValue(FormFileKey(call), out var data)
            ? new Reply { File = Convert.FromBase64String(data), FileName = call.Text("FileName") }
            : Reply.Error(404);

        /// <summary>
        /// An image file itself, else its first page drawn as a document preview is; null when it has no page.
        /// </summary>
        private static byte[] PreviewImage(byte[] file) =>
            !SKBitmap.DecodeBounds(file).IsEmpty ? file : FirstPage(file) is List<string> lines ? PageImage.Render(lines) : null;

        /// <summary>
        /// The text lines of a PDF's first page (read by PdfPig) or of a plain text file; null for any other file.
        /// </summary>
        private static List<string> FirstPage(byte[] file)
        {
            try
            {
                if (file.AsSpan().StartsWith("%PDF-"u8))
                {
                    using var pdf = PdfDocument.Open(file);
                    return ContentOrderTextExtractor.GetText(pdf.GetPage(1)).Split('\n').ToList();
                }
                var text = new UTF8Encoding(false, true).GetString(file);
                return text.Any(c => char.IsControl(c) && c is not ('\n' or '\r' or '\t')) ? null : text.Split('\n').Select(l => l.TrimEnd('\r')).ToList();
            }
            catch (Exception)
            {
                // A PDF that can't be read, or a file that is not UTF-8 text, has no page to draw.
                return null;
            }
        }

        /// <summary>
        /// A printable document of the entity and its lines: a PDF to print, or an image (PNG) of its page to preview.
        /// </summary>
        private object Document(Call call, string type, bool image)
        {
            var key = call.Id(type[..^6]);
            var entity = call.Company.Find(type, key);
            if (entity == null)
            {
                return Reply.Error(404);
            }
            var lines = new List<string> { call.Company.Name, "" };
            lines.AddRange(Fields(entity));
            foreach (var (childType, child) in Store.Children(call.Company, new HashSet<string> { key }).Where(c => c.Type.Contains("Line")))
            {
                lines.Add("");
                lines.AddRange(Fields(child));
            }
            var name = entity.Value<string>(type[..^6] + "Number") ?? key;
            return image ? new Reply { File = PageImage.Render(lines), FileName = name + ".png", ContentType = "image/png" }
                : new Reply { File = Pdf.Render(lines), FileName = name + ".pdf", ContentType = "application/pdf" };
        }

        /// <summary>
        /// A document theme's preview as it is edited: an image of a page with the unsaved theme's settings.
        /// </summary>
        private object ThemePreview(Call call)
        {
            if (call.Get("ThemeParameters") is not JObject theme)
            {
                return Reply.Error(400);
            }
            var lines = new List<string> { call.Company.Name, "" };
            lines.AddRange(Fields(theme));
            return new Reply { File = PageImage.Render(lines), FileName = call.Operation + ".png", ContentType = "image/png" };
        }

        /// <summary>
        /// Sets a list under the answer's own spelling of its name (JobSubContractors for JobSubcontractors).
        /// </summary>
        private static void SetList(JObject json, string name, JToken value)
        {
            var existing = json.Properties().FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            json[existing?.Name ?? name] = value;
        }

        private static IEnumerable<string> Fields(JObject entity) => entity.Properties()
            .Where(p => p.Value.Type is JTokenType.String or JTokenType.Integer or JTokenType.Float && p.Name != "EntityState" && !p.Name.EndsWith("Id"))
            .Select(p => $"{p.Name}: {p.Value}");

        /// <summary>
        /// Entities gathered for an answer, grouped by type.
        /// </summary>
        private class Bag
        {
            /// <summary>
            /// The entity lists the app's *Data answers carry; each is sent (empty when nothing is
            /// related) because the app compares its loaded children with them.
            /// </summary>
            private static readonly string[] AnswerLists = (
                "AccountCodes AppointmentReminderTexts BOMComponents BOMGroups BOMs CustomerLocations CustomerNoteAttachments CustomerNotes Customers DocumentFormats " +
                "EmailTemplates Enquiries EnquiryAttachments EstimateBOMLines EstimateLineGroups EstimateLines EstimateNoteAttachments EstimateNotes EstimateTaxTotals " +
                "EstimateTemplateBOMLines EstimateTemplateLineGroups EstimateTemplateLines EstimateTemplateNoteAttachments EstimateTemplateNotes EstimateTemplateTaxTotals " +
                "EstimateTemplates Estimates Forms InvoiceCreditNoteAllocations InvoiceJobs InvoiceLines InvoiceNoteAttachments InvoiceNotes InvoicePaymentMethods " +
                "InvoicePayments InvoiceTaxTotals InvoiceTemplateLines InvoiceTemplateNoteAttachments InvoiceTemplateNotes InvoiceTemplateTaxTotals InvoiceTemplates " +
                "Invoices JobMiscCosts JobNoteAttachments JobNotes JobProducts JobServiceReportCosts JobServiceReportNoteAttachments JobServiceReportNotes " +
                "JobServiceReportTasks JobServiceReportTimesheets JobServiceReports JobStaffMembers JobStatuses JobSubContractors JobTaskStaffMembers JobTasks " +
                "JobTemplateMiscCosts JobTemplateNoteAttachments JobTemplateNotes JobTemplateProducts JobTemplateStaffMembers JobTemplateTaskStaffMembers " +
                "JobTemplateTasks JobTemplates JobTimers JobType2s JobTypes Jobs PriceGroups ProductGroups ProductPrices Products PurchaseOrderLines " +
                "PurchaseOrderNoteAttachments PurchaseOrderNotes PurchaseOrderTaxTotals PurchaseOrders RecurringInvoices RecurringJobStaffMembers RecurringJobs Roles " +
                "ScheduleItemSubContractors ScheduleItems StaffMemberPreferences StaffMembers SupplierInvoiceLines SupplierInvoiceNoteAttachments SupplierInvoiceNotes " +
                "SupplierInvoiceTaxTotals SupplierInvoices SupplierNoteAttachments SupplierNotes Suppliers TaskCategories TaxRates TimesheetEntries WorkTypeRates WorkTypes").Split(' ');

            private readonly Dictionary<string, Dictionary<string, JObject>> _byType = new Dictionary<string, Dictionary<string, JObject>>();

            public IEnumerable<JObject> Entities => _byType.Values.SelectMany(s => s.Values).ToList();

            public void Add(string type, JObject entity)
            {
                if (!_byType.TryGetValue(type, out var set))
                {
                    _byType[type] = set = new Dictionary<string, JObject>();
                }
                set[Store.KeyOf(entity)] = entity;
            }

            public void AddRange(IEnumerable<(string Type, JObject Entity)> entities)
            {
                foreach (var (type, entity) in entities.ToList())
                {
                    Add(type, entity);
                }
            }

            /// <summary>
            /// A list per type under its plural name; nested names become {"Xs": [...], "TotalXs": n};
            /// the system options go as one object in details.
            /// </summary>
            public JObject ToJson(CompanyData company, string[] nested, bool withSystemOptions)
            {
                var json = new JObject(AnswerLists.Select(name => new JProperty(name, new JArray())));
                foreach (var name in nested ?? Array.Empty<string>())
                {
                    json[name] = new JObject { [name] = new JArray(), ["Total" + name] = 0 };
                }
                foreach (var (type, set) in _byType.Where(t => t.Key != "SystemOptionEntity"))
                {
                    var plural = Store.Plural(type);
                    var list = new JArray(set.Values);
                    SetList(json, plural, nested != null && nested.Contains(plural) ? new JObject { [plural] = list, ["Total" + plural] = list.Count } : list);
                }
                if (withSystemOptions)
                {
                    json["SystemOptions"] = company.SystemOptions;
                }
                return json;
            }
        }
    }

    /// <summary>
    /// Draws lines of text on a white A4 page (at 1.5 pixels a point) and encodes it as PNG.
    /// </summary>
    public static class PageImage
    {
        public static byte[] Render(IList<string> lines)
        {
            using var bitmap = new SKBitmap(893, 1263);
            using var canvas = new SKCanvas(bitmap);
            canvas.Clear(SKColors.White);
            using var paint = new SKPaint { Color = SKColors.Black, TextSize = 18, IsAntialias = true, Typeface = SKTypeface.Default };
            for (var i = 0; i < lines.Count && 75 + i * 24 < 1230; i++)
            {
                paint.FakeBoldText = i == 0;
                canvas.DrawText(lines[i], 75, 75 + i * 24, paint);
            }
            using var data = SKImage.FromBitmap(bitmap).Encode(SKEncodedImageFormat.Png, 100);
            return data.ToArray();
        }
    }

    /// <summary>
    /// Writes lines of text as a one-page-per-50-lines PDF.
    /// </summary>
    public static class Pdf
    {
        public static byte[] Render(IList<string> lines)
        {
            var pages = lines.Select((l, i) => (l, i)).GroupBy(x => x.i / 50, x => x.l).ToList();
            var objects = new List<string> { "<< /Type /Catalog /Pages 2 0 R >>", null, "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>" };
            var kids = new List<int>();
            foreach (var page in pages)
            {
                var text = new StringBuilder("BT /F1 10 Tf 50 800 Td 14 TL\n");
                foreach (var line in page)
                {
                    text.Append('(').Append(new string(line.Where(ch => ch >= 32 && ch < 127).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)")).Append(") Tj T*\n");
                }
                text.Append("ET");
                objects.Add($"<< /Length {text.Length} >>\nstream\n{text}\nendstream");
                objects.Add($"<< /Type /Page /Parent 2 0 R /MediaBox [0 0 595 842] /Resources << /Font << /F1 3 0 R >> >> /Contents {objects.Count} 0 R >>");
                kids.Add(objects.Count);
            }
            objects[1] = $"<< /Type /Pages /Kids [{string.Join(" ", kids.Select(k => k + " 0 R"))}] /Count {kids.Count} >>";
            var pdf = new StringBuilder("%PDF-1.4\n");
            var offsets = new List<int>();
            for (var i = 0; i < objects.Count; i++)
            {
                offsets.Add(pdf.Length);
                pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
            }
            var xref = pdf.Length;
            pdf.Append($"xref\n0 {objects.Count + 1}\n0000000000 65535 f \n");
            foreach (var offset in offsets)
            {
                pdf.Append($"{offset:D10} 00000 n \n");
            }
            pdf.Append($"trailer\n<< /Size {objects.Count + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
            return Encoding.ASCII.GetBytes(pdf.ToString());
        }
    }
}
