// Stands in for the API server's scheduler, timesheet, payment-link and document e-mail operations: schedule
// items and a staff member's timesheet entries within a date range, recurring jobs due by a date (each with
// the entities they refer to), an invoice's online invoice and payment links (refused while online payments are not
// set up), and an invoice,
// quote, purchase order, form or service report e-mailed, an e-mail about a job or none, a job's details shared and
// an appointment's reminder to the customer (each kept as a queued e-mail message; nothing is delivered).
using System.Globalization;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Operations
    {
        /// <summary>
        /// A date as the app sends it: ISO text or "/Date(milliseconds)/" (wall-clock time, no zone).
        /// </summary>
        private static DateTime? When(JToken token)
        {
            var text = token?.ToString();
            if (string.IsNullOrEmpty(text))
            {
                return null;
            }
            if (text.StartsWith("/Date("))
            {
                var digits = new string(text[6..].TakeWhile((c, i) => char.IsDigit(c) || (i == 0 && c == '-')).ToArray());
                return DateTime.UnixEpoch.AddMilliseconds(long.Parse(digits));
            }
            return DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out var date) ? DateTime.SpecifyKind(date, DateTimeKind.Unspecified) : null;
        }

        /// <summary>
        /// The entities with the ones related to them, as a *Data answer: {"ScheduleItems": [...], "Jobs": [...], ...};
        /// the total is of all the entities when these are one page of them.
        /// </summary>
        private JObject Answer(Call call, string type, List<JObject> entities, int? total = null)
        {
            var json = Related(call.Company, entities).ToJson(call.Company, null, false);
            SetList(json, Store.Plural(type), new JArray(entities));
            json["Total" + Store.Plural(type)] = total ?? entities.Count;
            return json;
        }

        /// <summary>
        /// The entities whose [start, end] overlaps [from, to]; a missing bound is open.
        /// </summary>
        private List<JObject> Overlapping(IEnumerable<JObject> entities, DateTime? from, DateTime? to, string start, string end) =>
            entities.Where(e => (to == null || When(e[start]) <= to) && (from == null || (When(e[end]) ?? When(e[start])) >= from))
                .OrderBy(e => When(e[start])).ToList();

        private object ScheduleItems(Call call) =>
            Answer(call, "ScheduleItemEntity", Overlapping(call.Company.All("ScheduleItemEntity"), When(call.Get("DateTimeFrom")), When(call.Get("DateTimeTo")), "StartTime", "EndTime"));

        /// <summary>Every unconfirmed appointment (status 2), of any date.</summary>
        private object UnconfirmedScheduleItems(Call call) =>
            Answer(call, "ScheduleItemEntity", call.Company.All("ScheduleItemEntity").Where(s => s.Value<int?>("Status") == UnconfirmedScheduleItemStatus).OrderBy(s => When(s["StartTime"])).ToList());

        private object TimesheetEntries(Call call) =>
            Answer(call, "TimesheetEntryEntity", Overlapping(call.Company.All("TimesheetEntryEntity").Where(t => t.Value<string>("StaffMemberId") == call.Text("staffMemberId")),
                When(call.Get("weekStart")), When(call.Get("weekEnd")), "StartTime", "StartTime"));

        private object RecurringJobsForScheduler(Call call)
        {
            var to = When(call.Get("DateTimeTo"));
            return Answer(call, "RecurringJobEntity", call.Company.All("RecurringJobEntity").Where(r => to == null || When(r["NextOccurrenceOn"]) <= to).ToList());
        }

        /// <summary>
        /// The links of a stored invoice; an unknown invoice has none, and none are given while the company's
        /// online payments are not set up (no company here sets them up).
        /// </summary>
        private object PaymentLinks(Call call)
        {
            var id = call.Id("invoice");
            if (call.Company.Find("InvoiceEntity", id) == null)
            {
                return Reply.Error(404);
            }
            if (call.Company.SystemOptions.Value<bool?>("StripePaymentsEnabled") != true)
            {
                return Reply.Error(403, new { ErrorMessage = "Online payments are not set up for this company." });
            }
            var site = $"{call.Http.Request.Scheme}://{call.Http.Request.Host}";
            return new { InvoiceId = id, InvoiceUrl = $"{site}/invoice/{id}", PaymentUrl = $"{site}/pay/{id}" };
        }

        /// <summary>
        /// The e-mail is queued as the staff member wrote it and is the document's last e-mail status; markAsSent marks
        /// the document sent. Answers the document's detail.
        /// </summary>
        private object EmailDocument(Call call, string type, string sentField)
        {
            var key = call.Id(type[..^6]);
            var document = call.Company.Find(type, key);
            if (document == null)
            {
                return Reply.Error(404);
            }
            QueueEmail(call, call.Text("to"), call.Text("subject"), call.Text("message"));
            document["LastEmailStatus"] = EmailSentEvent;
            if (call.Get("markAsSent")?.Type == JTokenType.Boolean && (bool)call.Get("markAsSent"))
            {
                document[sentField] = true;
            }
            call.Changed = true;
            return Detail(call, type, key);
        }

        /// <summary>
        /// Queues an e-mail from the signed-in staff member (as the app names them) with the request's copies.
        /// </summary>
        private JObject QueueEmail(Call call, string to, string subject, string body, string jobId = null)
        {
            var email = new JObject
            {
                ["Id"] = Guid.NewGuid().ToString(),
                ["From"] = call.Text("staffMemberEmail") ?? call.Text("UserEmail") ?? call.Company.StaffMemberOf(call.Session.LoginId)?.Value<string>("Email"),
                ["To"] = to,
                ["CC"] = call.Text("cc"),
                ["BCC"] = call.Text("bcc"),
                ["Subject"] = subject,
                ["Body"] = body,
                ["IsHtml"] = true,
                ["IsSent"] = false,
                ["CreatedOn"] = DateTime.UtcNow.ToString("s"),
                ["CreatedBy"] = call.Text("staffMemberName") ?? call.Text("UserName") ?? call.Company.StaffMemberOf(call.Session.LoginId)?.Value<string>("FullName")
            };
            if (jobId != null)
            {
                email["JobId"] = jobId;
            }
            call.Company.Put("QueuedEmailMessageEntity", email);
            call.Changed = true;
            return email;
        }

        /// <summary>
        /// An e-mail written in the app (Job/SendEmail, or about a job: SendJobEmail, EmailJobFinancialReport,
        /// EmailJobsheetReport) is queued; one about a job that is not stored is refused.
        /// </summary>
        private object JobEmail(Call call)
        {
            var jobId = call.Text("jobId");
            if (jobId != null && call.Company.Find("JobEntity", jobId) == null)
            {
                return Reply.Error(404, new { ErrorMessage = "This job no longer exists." });
            }
            QueueEmail(call, call.Text("to"), call.Text("subject"), call.Text("message"), jobId);
            return true;
        }

        /// <summary>
        /// The job's details (its number, customer, site and description) e-mailed to each address given.
        /// </summary>
        private object ShareJobDetails(Call call)
        {
            var job = call.Company.Find("JobEntity", call.Text("jobId"));
            var addresses = call.List("emailAddressesToShare").Where(a => !string.IsNullOrWhiteSpace(a)).ToList();
            if (job == null || addresses.Count == 0)
            {
                return Reply.Error(job == null ? 404 : 400);
            }
            var customer = call.Company.Find("CustomerEntity", job.Value<string>("CustomerId"));
            var body = string.Join("<br/>", new[] { job.Value<string>("JobNumber"), customer?.Value<string>("CustomerName"), job.Value<string>("SiteAddress"), job.Value<string>("Description") }
                .Where(l => !string.IsNullOrEmpty(l)));
            QueueEmail(call, string.Join(";", addresses), $"Job {job.Value<string>("JobNumber")}", body, Store.KeyOf(job));
            return true;
        }

        /// <summary>
        /// The appointment's reminder (the app's CustomerReminderEmailType: 1 created, 2 changed, 3 cancelled) to the
        /// job's customer and/or site e-mail as asked, with the staff member's optional message; true when one was queued.
        /// </summary>
        private object CustomerAppointmentNotification(Call call)
        {
            var item = call.Company.Find("ScheduleItemEntity", call.Id("ScheduleItem"));
            var job = call.Company.Find("JobEntity", item?.Value<string>("JobId"));
            if (job == null)
            {
                return Reply.Error(404);
            }
            var customer = call.Company.Find("CustomerEntity", job.Value<string>("CustomerId"));
            var location = call.Company.Find("CustomerLocationEntity", job.Value<string>("CustomerLocationId"));
            var to = new[] { call.Get("SendCustomerEmail")?.ToObject<bool>() == true ? customer?.Value<string>("Email") : null,
                             call.Get("SendSiteEmail")?.ToObject<bool>() == true ? location?.Value<string>("Email") : null }
                .Where(a => !string.IsNullOrWhiteSpace(a)).ToList();
            if (to.Count == 0)
            {
                return false;
            }
            var what = call.Int(call.Get("Type"), 1) switch { 2 => "changed", 3 => "cancelled", _ => "booked" };
            var body = string.Join("<br/>", new[] { $"Your appointment for job {job.Value<string>("JobNumber")} is {what}: {When(item["StartTime"]):f} to {When(item["EndTime"]):t}.", call.Text("OptionalMessage") }
                .Where(l => !string.IsNullOrEmpty(l)));
            QueueEmail(call, string.Join(";", to), $"Appointment {what}", body, Store.KeyOf(job));
            return true;
        }
    }
}
