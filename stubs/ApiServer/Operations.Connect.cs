// Stands in for the API server's connected scheduling between companies: an appointment for a connected colleague is
// copied to the colleague's company, unconfirmed, where their answer (accept or decline) is kept on both copies; an
// invitation (the pending connection's id is its code) accepted by another company connects the two, each with a
// connection staff member for the other's colleague, and copies the appointments made for the invitation; a
// connection removed ends it on both sides.
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Operations
    {
        private const int AcceptedScheduleItemStatus = 1;
        private const int UnconfirmedScheduleItemStatus = 2;
        private const int DeclinedScheduleItemStatus = 3;

        private object ScheduleItemById(Call call) =>
            call.Company.Find("ScheduleItemEntity", call.Id("ScheduleItem")) as object ?? Reply.Error(404, new { ErrorMessage = "This appointment no longer exists." });

        /// <summary>
        /// The colleague's answer to an appointment another company made for them, kept on the owner's copy too.
        /// </summary>
        private object AnswerScheduleItem(Call call, int status)
        {
            var item = call.Company.Find("ScheduleItemEntity", call.Id("ScheduleItem"));
            if (item == null)
            {
                return Reply.Error(404, new { ErrorMessage = "This appointment no longer exists." });
            }
            item["Status"] = status;
            if (Guid.TryParse(item.Value<string>("ConnectedCompanyId"), out var ownerId) && _store.Data.Companies.TryGetValue(ownerId, out var owner)
                && owner.Find("ScheduleItemEntity", item.Value<string>("ConnectedScheduleItemId")) is JObject original)
            {
                original["Status"] = status;
            }
            call.Changed = true;
            return item;
        }

        /// <summary>
        /// An appointment the company owns for a connected colleague (a connection staff member of another company
        /// stored here) is copied, or its copy updated, in the colleague's company; null when it is not one.
        /// </summary>
        private JObject ShareScheduleItem(CompanyData company, JObject item)
        {
            var staff = company.Find("StaffMemberEntity", item.Value<string>("StaffMemberId"));
            if (item.Value<bool?>("IsOwner") == false || staff?.Value<int?>("Type") != 2 || !Guid.TryParse(staff.Value<string>("CompanyId"), out var otherId)
                || !_store.Data.Companies.TryGetValue(otherId, out var other) || !Guid.TryParse(staff.Value<string>("LoginId"), out var loginId)
                || other.StaffMemberOf(loginId) is not JObject colleague)
            {
                return null;
            }
            var copy = other.Find("ScheduleItemEntity", item.Value<string>("ConnectedScheduleItemId")) ?? new JObject { ["Id"] = Guid.NewGuid().ToString() };
            foreach (var name in new[] { "StartTime", "EndTime", "Notes", "Visible", "CreatedOn", "CreatedBy" })
            {
                copy[name] = item[name];
            }
            copy["Status"] = item.Value<int?>("Status") ?? UnconfirmedScheduleItemStatus;
            copy["StaffMemberId"] = colleague["Id"];
            copy["IsOwner"] = false;
            copy["ConnectedCompanyId"] = company.Id.ToString();
            copy["ConnectedScheduleItemId"] = item["Id"];
            copy["EntityState"] = 1;
            other.Put("ScheduleItemEntity", copy);
            item["ConnectedCompanyId"] = other.Id.ToString();
            item["ConnectedScheduleItemId"] = copy["Id"];
            return copy;
        }

        /// <summary>
        /// The signed-in colleague accepts another company's pending invitation: the connection becomes active in both
        /// companies, the invitation's staff member becomes the colleague's connection, the inviter gets one here, and
        /// the appointments made for the invitation are copied here.
        /// </summary>
        private object AcceptInvite(Call call)
        {
            var code = call.Text("InvitationCode");
            var inviter = _store.Data.Companies.Values.FirstOrDefault(c => c.Find("Connection", code)?.Value<int>("Status") == 3);
            if (inviter == null)
            {
                return Reply.Error(404, new { ErrorMessage = "This invitation is no longer valid." });
            }
            if (inviter == call.Company)
            {
                return Reply.Error(400, new { ErrorMessage = "This invitation was sent from your own company." });
            }
            var connection = inviter.Find("Connection", code);
            var me = call.Company.StaffMemberOf(call.Session.LoginId);
            connection["Status"] = 1;
            connection["InviteeId"] = call.Session.LoginId.ToString();
            connection["InviteeCompanyId"] = call.Company.Id.ToString();
            call.Company.Put("Connection", (JObject)connection.DeepClone());

            var invited = inviter.All("StaffMemberEntity").FirstOrDefault(s => s.Value<string>("OriginalConnectionId") == code);
            if (invited != null)
            {
                invited["Type"] = 2;
                invited["LoginId"] = call.Session.LoginId.ToString();
                invited["CompanyId"] = call.Company.Id.ToString();
                foreach (var name in new[] { "FullName", "Email", "Phone", "Mobile" })
                {
                    invited[name] = me?[name];
                }
            }
            var inviterLogin = Guid.Parse(connection.Value<string>("InviterId"));
            var from = inviter.StaffMemberOf(inviterLogin);
            var inviterStaffMember = Store.ToJson(new
            {
                Id = Guid.NewGuid(), Type = 2, FullName = from?["FullName"], Email = from?["Email"], Phone = from?["Phone"], Mobile = from?["Mobile"],
                LoginId = inviterLogin, CompanyId = inviter.Id, OriginalConnectionId = code, CreatedOn = DateTime.UtcNow.ToString("s"), IsArchived = false, EntityState = 1
            });
            call.Company.Put("StaffMemberEntity", inviterStaffMember);

            var copied = invited == null ? new List<JObject>() : inviter.All("ScheduleItemEntity").Where(s => s.Value<string>("StaffMemberId") == Store.KeyOf(invited)).ToList()
                .Select(s => ShareScheduleItem(inviter, s)).Where(s => s != null).ToList();
            call.Changed = true;
            return new
            {
                Connection = connection,
                InviterStaffMember = inviterStaffMember,
                ConnectedCompany = new { CompanyId = inviter.Id, CompanyName = inviter.Name },
                ScheduleItemsCopied = copied
            };
        }

        /// <summary>
        /// The connection ends in every company that holds it; their connection staff members for it are archived.
        /// </summary>
        private object RemoveConnection(Call call)
        {
            var id = call.Text("ConnectionId");
            if (call.Company.Find("Connection", id) == null)
            {
                return Reply.Error(404, new { ErrorMessage = "This connection no longer exists." });
            }
            foreach (var company in _store.Data.Companies.Values.Where(c => c.Find("Connection", id) != null))
            {
                var connection = company.Find("Connection", id);
                connection["Status"] = 2;
                connection["EndedOn"] = DateTime.UtcNow.ToString("s");
                connection["EndedBy"] = call.Session.LoginId.ToString();
                foreach (var staff in company.All("StaffMemberEntity").Where(s => s.Value<string>("OriginalConnectionId") == id))
                {
                    staff["IsArchived"] = true;
                }
            }
            call.Changed = true;
            return true;
        }
    }
}
