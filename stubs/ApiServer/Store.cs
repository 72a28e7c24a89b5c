// Stands in for the API server's database: companies with their entities (kept as the JSON the app
// sends, by entity class and key), logins, sessions and uploaded files. Saved to a JSON file when one
// is given (setting DataFile or env APISERVER_DATA), otherwise kept in memory.
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public class LoginRecord
    {
        public Guid Id { get; set; }
        public string UserName { get; set; }
        public string Salt { get; set; }
        public string PasswordHash { get; set; }
        public string PinHash { get; set; }
        public bool ChangePassword { get; set; }
        public int FailedAttempts { get; set; }
        public DateTime? LockedUntil { get; set; }
        public List<Guid> CompanyIds { get; set; } = new List<Guid>();
        public List<Guid> TrustedDevices { get; set; } = new List<Guid>();
        /// <summary>The device verification code last sent and not yet used.</summary>
        public SentCode DeviceCode { get; set; }
    }

    public class SentCode
    {
        public string Code { get; set; }
        public string Phone { get; set; }
        public DateTime Expires { get; set; }
    }

    public class SessionRecord
    {
        public Guid LoginId { get; set; }
        public Guid CompanyId { get; set; }
        public Guid? DeviceId { get; set; }
        public DateTime ExpiresOn { get; set; }
    }

    public class CompanyData
    {
        /// <summary>The company's own record, in the fields of the app's CompanyInfo.</summary>
        public JObject Info { get; set; }
        /// <summary>Entity class name (e.g. CustomerEntity) to key text to the entity's JSON.</summary>
        public Dictionary<string, Dictionary<string, JObject>> Entities { get; set; } = new Dictionary<string, Dictionary<string, JObject>>();
        /// <summary>Staff location reports by login.</summary>
        public Dictionary<Guid, JObject> Locations { get; set; } = new Dictionary<Guid, JObject>();

        public Guid Id => Info.Value<string>("Id") is string id ? Guid.Parse(id) : Guid.Empty;

        public Dictionary<string, JObject> Set(string type)
        {
            if (!Entities.TryGetValue(type, out var set))
            {
                Entities[type] = set = new Dictionary<string, JObject>();
            }
            return set;
        }

        public IEnumerable<JObject> All(string type) => Entities.TryGetValue(type, out var set) ? set.Values : Enumerable.Empty<JObject>();

        public JObject Find(string type, string key) => key != null && Entities.TryGetValue(type, out var set) && set.TryGetValue(key, out var e) ? e : null;

        public void Put(string type, JObject entity) => Set(type)[Store.KeyOf(entity)] = entity;

        public JObject SystemOptions => All("SystemOptionEntity").FirstOrDefault();

        /// <summary>The company's name as its Company info settings save it, on the system options.</summary>
        public string Name => SystemOptions.Value<string>("CompanyName");

        /// <summary>The staff member of the login; null when it has none.</summary>
        public JObject StaffMemberOf(Guid loginId) => All("StaffMemberEntity").FirstOrDefault(s => s.Value<string>("LoginId") == loginId.ToString());
    }

    public class StoreData
    {
        public Dictionary<Guid, CompanyData> Companies { get; set; } = new Dictionary<Guid, CompanyData>();
        public Dictionary<Guid, LoginRecord> Logins { get; set; } = new Dictionary<Guid, LoginRecord>();
        public Dictionary<Guid, SessionRecord> Sessions { get; set; } = new Dictionary<Guid, SessionRecord>();
        /// <summary>Uploaded and attached files by id, as base64.</summary>
        public Dictionary<string, string> Files { get; set; } = new Dictionary<string, string>();
    }

    public class Store
    {
        public static readonly JsonSerializerSettings JsonSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

        private readonly string _path;
        public StoreData Data { get; private set; } = new StoreData();
        public readonly object Sync = new object();

        /// <summary>The store this process opened last: the in-process server's, for a test that sets up its data.</summary>
        public static Store Opened { get; private set; }

        public Store(string path)
        {
            Opened = this;
            _path = string.IsNullOrWhiteSpace(path) ? null : Path.GetFullPath(path);
            if (_path != null && File.Exists(_path))
            {
                Data = JsonConvert.DeserializeObject<StoreData>(File.ReadAllText(_path), JsonSettings) ?? new StoreData();
            }
        }

        public string Path_ => _path;

        public void Save()
        {
            if (_path == null)
            {
                return;
            }
            var temp = _path + ".tmp";
            File.WriteAllText(temp, JsonConvert.SerializeObject(Data, Formatting.Indented));
            File.Move(temp, _path, true);
        }

        public static string KeyOf(JObject entity) => entity["Id"]?.ToString();

        /// <summary>
        /// The object as the app would send it: Guids and dates as plain strings.
        /// </summary>
        public static JObject ToJson(object value) => JsonConvert.DeserializeObject<JObject>(JsonConvert.SerializeObject(value), JsonSettings);

        public static string HashSecret(string salt, string secret)
        {
            return Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(salt + ":" + secret)));
        }

        public LoginRecord FindLogin(string userName)
        {
            return Data.Logins.Values.FirstOrDefault(l => string.Equals(l.UserName, userName?.Trim(), StringComparison.OrdinalIgnoreCase));
        }

        public LoginRecord AddLogin(string userName, string password, Guid companyId)
        {
            var login = new LoginRecord { Id = Guid.NewGuid(), UserName = userName, Salt = Guid.NewGuid().ToString("N") };
            SetPassword(login, password);
            login.CompanyIds.Add(companyId);
            Data.Logins[login.Id] = login;
            return login;
        }

        public bool CheckPassword(LoginRecord login, string password) => login.PasswordHash == HashSecret(login.Salt, password ?? "");

        public static void SetPassword(LoginRecord login, string password) => login.PasswordHash = HashSecret(login.Salt, password);

        // Relations. Keys are Guids for nearly every entity, so a Guid value names one entity of the
        // company; an entity refers to another through a property holding that entity's key.

        /// <summary>
        /// The entities of the company whose properties (other than their own Id) hold one of the keys.
        /// </summary>
        public static IEnumerable<(string Type, JObject Entity)> Children(CompanyData company, ISet<string> keys)
        {
            foreach (var (type, set) in company.Entities)
            {
                foreach (var entity in set.Values)
                {
                    if (entity.Properties().Any(p => p.Name != "Id" && p.Value.Type == JTokenType.String && p.Name.EndsWith("Id") && keys.Contains((string)p.Value)))
                    {
                        yield return (type, entity);
                    }
                }
            }
        }

        /// <summary>
        /// The entities named by the Guid-valued *Id properties of the given entities.
        /// </summary>
        public static IEnumerable<(string Type, JObject Entity)> Parents(CompanyData company, IEnumerable<JObject> entities)
        {
            var wanted = new HashSet<string>(entities.SelectMany(e => e.Properties())
                .Where(p => p.Name != "Id" && p.Name.EndsWith("Id") && p.Value.Type == JTokenType.String && Guid.TryParse((string)p.Value, out _))
                .Select(p => (string)p.Value));
            foreach (var (type, set) in company.Entities)
            {
                foreach (var key in wanted)
                {
                    if (set.TryGetValue(key, out var entity))
                    {
                        yield return (type, entity);
                    }
                }
            }
        }

        /// <summary>
        /// CustomerEntity gives Customers, JobStatusEntity JobStatuses, TimesheetEntryEntity TimesheetEntries.
        /// </summary>
        public static string Plural(string type)
        {
            var name = type.EndsWith("Entity") ? type[..^6] : type;
            if (name.EndsWith("y") && !"aeiou".Contains(name[^2]))
            {
                return name[..^1] + "ies";
            }
            return name.EndsWith("s") || name.EndsWith("x") || name.EndsWith("ch") || name.EndsWith("sh") ? name + "es" : name + "s";
        }
    }
}
