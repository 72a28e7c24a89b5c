// Stands in for the API server's request binding: one request's controller, operation, parameters
// (JSON body, or query string for GET and uploads), uploaded file and session.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ApiServer
{
    public class Call
    {
        public string Controller { get; init; }
        public string Operation { get; init; }
        public HttpContext Http { get; init; }
        /// <summary>The JSON body: an object, a list or a bare value; null when none was sent.</summary>
        public JToken Body { get; init; }
        public IFormFile File { get; init; }
        public SessionRecord Session { get; set; }
        public Guid SessionId { get; set; }
        public CompanyData Company { get; set; }
        public bool Changed { get; set; }

        public static async Task<Call> Read(HttpContext http)
        {
            var request = http.Request;
            JToken body = null;
            IFormFile file = null;
            if (request.HasFormContentType)
            {
                var form = await request.ReadFormAsync();
                file = form.Files.GetFile("file");
            }
            else
            {
                var text = await new StreamReader(request.Body).ReadToEndAsync();
                if (!string.IsNullOrWhiteSpace(text))
                {
                    body = JsonConvert.DeserializeObject<JToken>(text, Store.JsonSettings);
                }
            }

            return new Call
            {
                Controller = (string)http.Request.RouteValues["controller"],
                Operation = (string)http.Request.RouteValues["operation"],
                Http = http,
                Body = body,
                File = file
            };
        }

        /// <summary>
        /// A named parameter, matched without regard to case, from the body or else the query string.
        /// </summary>
        public JToken Get(string name)
        {
            if (Body is JObject obj && obj.GetValue(name, StringComparison.OrdinalIgnoreCase) is JToken value)
            {
                return value.Type == JTokenType.Null ? null : value;
            }
            var query = Http.Request.Query.FirstOrDefault(q => string.Equals(q.Key, name, StringComparison.OrdinalIgnoreCase));
            return query.Key == null ? null : new JValue(query.Value.ToString());
        }

        /// <summary>
        /// The first parameter whose name ends with the given text (e.g. "PageSize" finds InvoiceListPageSize).
        /// </summary>
        public JToken GetEndingWith(string suffix)
        {
            var names = Body is JObject obj ? obj.Properties().Select(p => p.Name) : Http.Request.Query.Keys;
            var name = names.FirstOrDefault(n => n.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));
            return name == null ? null : Get(name);
        }

        public string Text(string name) => Get(name)?.ToString();

        public int Int(JToken token, int fallback) => token != null && int.TryParse(token.ToString(), out var value) ? value : fallback;

        /// <summary>
        /// The id the operation is about: the bare body, else {preferred}Id, Id, or the first Guid
        /// parameter.
        /// </summary>
        public string Id(string preferred = null)
        {
            if (Body is JValue bare)
            {
                return Guid.TryParse(bare.ToString(), out var guid) ? guid.ToString() : bare.ToString();
            }
            foreach (var name in new[] { preferred + "Id", "Id" })
            {
                var value = Get(name)?.ToString();
                if (!string.IsNullOrEmpty(value))
                {
                    return value;
                }
            }
            var values = Body is JObject obj
                ? obj.Properties().Select(p => p.Value.ToString())
                : Http.Request.Query.Select(q => q.Value.ToString());
            return values.FirstOrDefault(v => Guid.TryParse(v, out _));
        }

        public IEnumerable<string> List(string name) => Get(name) is JArray array ? array.Select(t => t.ToString()) : Enumerable.Empty<string>();
    }

    /// <summary>
    /// An answer with a status other than 200, or a file.
    /// </summary>
    public class Reply
    {
        public int Status { get; init; } = 200;
        public object Body { get; init; }
        public byte[] File { get; init; }
        public string FileName { get; init; }
        public string ContentType { get; init; }

        public static Reply Error(int status, object body = null) => new Reply { Status = status, Body = body };
    }
}
