// Stands in for the API server's enquiry numbering, connections and the sign-up's supplier price lists: a new
// enquiry with the next enquiry number; the connections of a status with their staff members (an invitation the
// app saved as a pending-connection staff member becomes a pending connection here; no e-mail is sent); the
// suppliers' price lists a new company may import (this server holds none, so none are offered).
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public partial class Operations
    {
        private static readonly string[] ConnectionStatuses = { null, "Active", "Inactive", "Pending" };

        /// <summary>
        /// The app reads a new enquiry (its id, number and sequence), not a bare number.
        /// </summary>
        private object NewEnquiry(Call call)
        {
            var number = JObject.FromObject(NextNumber(call, "Enquiry"));
            return new { Id = Guid.NewGuid(), EnquiryNumber = number["Number"], EnquirySequence = number["Sequence"] };
        }

        private object DefaultSupplierProductLists(Call call) => call.Company.All("DefaultSupplierProductList").ToList();

        private object Connections(Call call)
        {
            var status = call.Text("Status");
            var wanted = int.TryParse(status, out var value) ? value : Array.IndexOf(ConnectionStatuses, status);
            var company = call.Company;
            foreach (var invited in company.All("StaffMemberEntity").Where(s => s.Value<int?>("Type") == 1 && s.Value<string>("OriginalConnectionId") == null).ToList())
            {
                var connection = Store.ToJson(new
                {
                    Id = Guid.NewGuid(),
                    InviterId = company.StaffMemberOf(call.Session.LoginId)?["Id"],
                    InviterCompanyId = company.Id,
                    Status = 3,
                    CreatedOn = invited["CreatedOn"],
                    CreatedBy = call.Session.LoginId,
                    InviteEmail = invited["Email"]
                });
                company.Put("Connection", connection);
                invited["OriginalConnectionId"] = connection["Id"];
                call.Changed = true;
            }
            var connections = company.All("Connection").Where(c => c.Value<int>("Status") == wanted).ToList();
            var ids = connections.Select(Store.KeyOf).ToHashSet();
            return new
            {
                Connections = connections,
                StaffMembers = company.All("StaffMemberEntity").Where(s => ids.Contains(s.Value<string>("OriginalConnectionId"))).ToList(),
                ConnectedCompanies = new JArray()
            };
        }
    }
}
