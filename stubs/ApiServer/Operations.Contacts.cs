// Stands in for the API server's address search, enquiries, connections and the sign-up's supplier price lists:
// the stored addresses that hold a text and the location of one; a new enquiry with the next enquiry number, the To do or Done enquiries
// with both counts, and the customers that match an enquiry; the connections of a status with their staff members
// (an invitation the app saved as a pending-connection staff member becomes a pending connection here; no e-mail is
// sent) and the companies connected; the suppliers' price lists a new company may import (this server holds none,
// so none are offered).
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

        /// <summary>The app's DefaultEnquiryStateIds.ToDo: an enquiry in any other state has been actioned.</summary>
        private const string ToDoEnquiryState = "65d29a05-f678-43ab-9ca3-a899f4348866";

        private static bool IsToDo(JObject enquiry) => string.Equals(enquiry.Value<string>("StateId"), ToDoEnquiryState, StringComparison.OrdinalIgnoreCase);

        /// <summary>
        /// A page of the To do (filter 0) or Done (1) enquiries, with how many each tab holds.
        /// </summary>
        private object EnquiryList(Call call)
        {
            var matching = Matching(call, "EnquiryEntity").ToList();
            var toDo = call.Int(call.Get("EnquiryListFilter"), 0) == 0;
            var json = List(call, "EnquiryEntity", 20, e => IsToDo(e) == toDo);
            json["TotalToDoEnquiries"] = matching.Count(IsToDo);
            json["TotalDoneEnquiries"] = matching.Count(e => !IsToDo(e));
            return json;
        }

        /// <summary>
        /// The customers whose name, e-mail or phone number is the enquiry's, with the enquiry's text that matched first.
        /// </summary>
        private object MatchCustomer(Call call)
        {
            var enquiry = call.Company.Find("EnquiryEntity", call.Id("Enquiry"));
            if (enquiry == null)
            {
                return Reply.Error(404);
            }
            static string Plain(string text, bool phone) => phone ? string.Concat((text ?? "").Where(char.IsDigit)) : (text ?? "").Trim().ToLowerInvariant();
            var wanted = new[] { ("Name", "CustomerName", false), ("Email", "Email", false), ("Phone", "PhoneNumber", true), ("Phone", "MobileNumber", true) }
                .Where(w => Plain(enquiry.Value<string>(w.Item1), w.Item3) != "").ToList();
            string Matched(JObject customer) => wanted.Where(w => Plain(customer.Value<string>(w.Item2), w.Item3) == Plain(enquiry.Value<string>(w.Item1), w.Item3))
                .Select(w => enquiry.Value<string>(w.Item1)).FirstOrDefault();
            var customers = call.Company.All("CustomerEntity").Where(c => c.Value<bool?>("IsArchived") != true && Matched(c) != null)
                .Take(call.Int(call.Get("MaxResults"), 100)).ToList();
            return new { Customers = customers, MatchedString = customers.Select(Matched).FirstOrDefault() };
        }

        /// <summary>
        /// The stored addresses (customers', suppliers', jobs' sites) that hold the text, as GeoAddress with their
        /// Latitude, Longitude and PlaceId, at most ResultLimit.
        /// </summary>
        private object SearchForAddress(Call call) => StoredAddresses(call.Company, call.Text("SearchText")?.Trim() ?? "").Take(call.Int(call.Get("ResultLimit"), 5)).ToList();

        /// <summary>
        /// The location of a stored address whose formatted text is the one given, with its PlaceId; not found when no
        /// stored address of that text has a location.
        /// </summary>
        private object GetAddressLocation(Call call)
        {
            var text = call.Text("formattedAddress")?.Trim() ?? "";
            var address = StoredAddresses(call.Company, text).FirstOrDefault(a => string.Equals(a.Value<string>("FormattedAddress"), text, StringComparison.OrdinalIgnoreCase) && a["Location"] is JObject);
            if (address == null)
            {
                return Reply.Error(404, new { ErrorMessage = "This address could not be found." });
            }
            var location = (JObject)address["Location"];
            location["PlaceId"] = address["PlaceId"];
            return location;
        }

        private static IEnumerable<JObject> StoredAddresses(CompanyData company, string text)
        {
            var addresses = new Dictionary<string, JObject>(StringComparer.OrdinalIgnoreCase);
            foreach (var entity in company.Entities.Values.SelectMany(set => set.Values))
            {
                // An address in parts ({X}Street, {X}City, ...) or in one line ({X}Address beside {X}AddressLatitude: a job's site).
                foreach (var (prefix, line) in entity.Properties().Where(p => p.Name.EndsWith("Street") || entity[p.Name + "Latitude"] != null && p.Value.Type == JTokenType.String)
                             .Select(p => p.Name.EndsWith("Street") ? (p.Name[..^6], null) : (p.Name, (string)p.Value)))
                {
                    string Part(string name) => line == null ? entity.Value<string>(prefix + name)?.Trim() : null;
                    var formatted = line?.Trim() ?? string.Join(", ", new[] { Part("Street"), Part("City"), $"{Part("Region")} {Part("PostalCode")}".Trim(), Part("Country") }.Where(p => !string.IsNullOrEmpty(p)));
                    if (text.Length > 0 && formatted.Contains(text, StringComparison.OrdinalIgnoreCase) && !addresses.ContainsKey(formatted))
                    {
                        var (latitude, longitude) = (entity.Value<double?>(prefix + "Latitude"), entity.Value<double?>(prefix + "Longitude"));
                        addresses[formatted] = JObject.FromObject(new
                        {
                            Street = Part("Street"), City = Part("City"), Region = Part("Region"), PostalCode = Part("PostalCode"), Country = Part("Country"),
                            FormattedAddress = formatted, PlaceId = entity.Value<string>(prefix + "PlaceId"),
                            Location = latitude != null && longitude != null ? new { Latitude = latitude, Longitude = longitude } : null
                        });
                    }
                }
            }
            return addresses.Values;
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
                    InviterId = call.Session.LoginId,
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
                ConnectedCompanies = ConnectedCompanies(company)
            };
        }

        /// <summary>
        /// The other company of each active connection (status 1), by id and name.
        /// </summary>
        private JArray ConnectedCompanies(CompanyData company) => new JArray(company.All("Connection").Where(c => c.Value<int>("Status") == 1)
            .Select(c => c.Value<string>("InviterCompanyId") == company.Id.ToString() ? c.Value<string>("InviteeCompanyId") : c.Value<string>("InviterCompanyId"))
            .Where(id => Guid.TryParse(id, out var other) && _store.Data.Companies.ContainsKey(other)).Distinct()
            .Select(id => new JObject { ["CompanyId"] = id, ["CompanyName"] = _store.Data.Companies[Guid.Parse(id)].Name }));
    }
}
