// Stands in for Android.Net Uri and ConnectivityManager (Mono.Android): URIs parse into scheme, authority, path, query and fragment; the network is up.
using Android.OS;

namespace Android.Net
{
    /// <summary>
    /// Parses a URI string once into scheme, scheme-specific part, authority, path, query and
    /// fragment, stores the encoded forms and decodes them when read. Builder joins its parts into
    /// a string and parses that string again. The connectivity classes report a Wi-Fi network
    /// whenever the static Connected flag is true.
    /// </summary>
    public abstract class Uri : Java.Lang.Object, IParcelable, IComparable
    {
        public static readonly Uri Empty = new StringUri("");

        public abstract string Scheme { get; }
        public abstract string Authority { get; }
        public abstract string Host { get; }
        public abstract int Port { get; }
        public abstract string Path { get; }
        public abstract string EncodedPath { get; }
        public abstract string Query { get; }
        public abstract string EncodedQuery { get; }
        public abstract string Fragment { get; }
        public abstract string SchemeSpecificPart { get; }
        public abstract string LastPathSegment { get; }
        public abstract IList<string> PathSegments { get; }
        public bool IsAbsolute => Scheme != null;
        public bool IsRelative => Scheme == null;
        public bool IsHierarchical => SchemeSpecificPart == null || SchemeSpecificPart.StartsWith("/");

        public abstract string GetQueryParameter(string key);
        public abstract ICollection<string> QueryParameterNames { get; }
        public abstract Builder BuildUpon();

        public int CompareTo(object obj) => string.CompareOrdinal(ToString(), obj?.ToString());
        public override bool Equals(object obj) => obj is Uri u && u.ToString() == ToString();
        public override int GetHashCode() => ToString().GetHashCode();

        public static Uri Parse(string uriString) => new StringUri(uriString ?? throw new Java.Lang.NullPointerException("uriString"));
        public static Uri FromFile(Java.IO.File file) => new StringUri("file://" + Encode(file.AbsolutePath, "/"));
        public static Uri FromParts(string scheme, string ssp, string fragment) => new StringUri(scheme + ":" + Encode(ssp, "/@:") + (fragment == null ? "" : "#" + Encode(fragment)));
        public static Uri WithAppendedPath(Uri baseUri, string pathSegment) => baseUri.BuildUpon().AppendEncodedPath(pathSegment).Build();

        public static string Encode(string s) => Encode(s, null);
        public static string Encode(string s, string allow)
        {
            if (s == null)
                return null;
            var sb = new System.Text.StringBuilder();
            foreach (var b in System.Text.Encoding.UTF8.GetBytes(s))
            {
                var c = (char)b;
                if (b < 128 && (char.IsLetterOrDigit(c) || "_-!.~'()*".IndexOf(c) >= 0 || (allow != null && allow.IndexOf(c) >= 0)))
                    sb.Append(c);
                else
                    sb.Append('%').Append(b.ToString("X2"));
            }
            return sb.ToString();
        }
        public static string Decode(string s) => s == null ? null : System.Uri.UnescapeDataString(s);

        sealed class StringUri : Uri
        {
            readonly string _s;
            readonly string _scheme, _ssp, _fragment, _authority, _path, _query;

            public StringUri(string s)
            {
                _s = s;
                var hash = s.IndexOf('#');
                var main = hash >= 0 ? s.Substring(0, hash) : s;
                _fragment = hash >= 0 ? s.Substring(hash + 1) : null;
                var colon = main.IndexOf(':');
                var firstSep = main.IndexOfAny(new[] { '/', '?', '#' });
                if (colon > 0 && (firstSep < 0 || colon < firstSep))
                {
                    _scheme = main.Substring(0, colon);
                    _ssp = main.Substring(colon + 1);
                }
                else
                {
                    _ssp = main;
                }
                var rest = _ssp;
                if (rest.StartsWith("//"))
                {
                    var end = rest.IndexOfAny(new[] { '/', '?' }, 2);
                    _authority = end < 0 ? rest.Substring(2) : rest.Substring(2, end - 2);
                    rest = end < 0 ? "" : rest.Substring(end);
                }
                var q = rest.IndexOf('?');
                _path = q >= 0 ? rest.Substring(0, q) : rest;
                _query = q >= 0 ? rest.Substring(q + 1) : null;
                if (_scheme != null && !_ssp.StartsWith("/"))
                {
                    _path = null;
                    _query = null;
                }
            }

            public override string Scheme => _scheme;
            public override string Authority => _authority == null ? null : Decode(_authority);
            public override string Host
            {
                get
                {
                    if (_authority == null)
                        return null;
                    var h = _authority.Substring(_authority.IndexOf('@') + 1);
                    var c = h.LastIndexOf(':');
                    return c >= 0 && !h.EndsWith("]") ? h.Substring(0, c) : h;
                }
            }
            public override int Port
            {
                get
                {
                    var h = _authority?.Substring(_authority.IndexOf('@') + 1);
                    var c = h?.LastIndexOf(':') ?? -1;
                    return c >= 0 && int.TryParse(h.Substring(c + 1), out var p) ? p : -1;
                }
            }
            public override string Path => Decode(_path);
            public override string EncodedPath => _path;
            public override string Query => Decode(_query);
            public override string EncodedQuery => _query;
            public override string Fragment => Decode(_fragment);
            public override string SchemeSpecificPart => Decode(_ssp);
            public override IList<string> PathSegments => (_path ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Decode).ToList();
            public override string LastPathSegment => PathSegments.LastOrDefault();
            public override ICollection<string> QueryParameterNames => (_query ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => Decode(p.Split('=')[0])).Distinct().ToList();
            public override string GetQueryParameter(string key)
            {
                foreach (var p in (_query ?? "").Split('&', StringSplitOptions.RemoveEmptyEntries))
                {
                    var eq = p.IndexOf('=');
                    if (Decode(eq < 0 ? p : p.Substring(0, eq)) == key)
                        return eq < 0 ? "" : Decode(p.Substring(eq + 1).Replace('+', ' '));
                }
                return null;
            }
            public override Builder BuildUpon() => new Builder { _scheme = _scheme, _authority = _authority, _path = _path, _query = _query, _fragment = _fragment, _opaque = _path == null && _scheme != null ? _ssp : null };
            public override string ToString() => _s;
        }

        public sealed class Builder : Java.Lang.Object
        {
            internal string _scheme, _authority, _path, _query, _fragment, _opaque;

            public Builder Scheme(string scheme) { _scheme = scheme; return this; }
            public Builder Authority(string authority) { _authority = Encode(authority, "@:"); return this; }
            public Builder EncodedAuthority(string authority) { _authority = authority; return this; }
            public Builder Path(string path) { _path = Encode(path, "/"); return this; }
            public Builder EncodedPath(string path) { _path = path; return this; }
            public Builder AppendPath(string segment) => AppendEncodedPath(Encode(segment));
            public Builder AppendEncodedPath(string segment) { _path = (_path ?? "").TrimEnd('/') + "/" + segment.TrimStart('/'); return this; }
            public Builder Query(string query) { _query = Encode(query, "=&"); return this; }
            public Builder EncodedQuery(string query) { _query = query; return this; }
            public Builder AppendQueryParameter(string key, string value) { _query = (_query == null ? "" : _query + "&") + Encode(key) + "=" + Encode(value); return this; }
            public Builder ClearQuery() { _query = null; return this; }
            public Builder Fragment(string fragment) { _fragment = Encode(fragment); return this; }
            public Builder OpaquePart(string opaquePart) { _opaque = Encode(opaquePart); return this; }

            public Uri Build()
            {
                var sb = new System.Text.StringBuilder();
                if (_scheme != null)
                    sb.Append(_scheme).Append(':');
                if (_opaque != null)
                    sb.Append(_opaque);
                else
                {
                    if (_authority != null)
                        sb.Append("//").Append(_authority);
                    if (!string.IsNullOrEmpty(_path))
                        sb.Append(_path.StartsWith("/") || _authority == null ? _path : "/" + _path);
                    if (_query != null)
                        sb.Append('?').Append(_query);
                }
                if (_fragment != null)
                    sb.Append('#').Append(_fragment);
                return Parse(sb.ToString());
            }

            public override string ToString() => Build().ToString();
        }
    }

    public enum ConnectivityType { Mobile = 0, Wifi = 1, Ethernet = 9 }

    /// <summary>The device's network: connected over Wi-Fi unless a host says otherwise.</summary>
    public class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Android's ConnectivityManager has no such switch, and its answers come from the device.
        /// Here a host sets this flag, which decides whether ActiveNetworkInfo, ActiveNetwork and
        /// callback registration see a network.
        /// </summary>
        public static bool Connected { get; set; } = true;

        public NetworkInfo ActiveNetworkInfo => Connected ? new NetworkInfo() : null;
        public Network ActiveNetwork => Connected ? new Network() : null;
        public NetworkCapabilities GetNetworkCapabilities(Network network) => network == null ? null : new NetworkCapabilities();
        /// <summary>
        /// In Android, OnAvailable is delivered later on a callback thread. Here it runs at once,
        /// on the registering thread, before this method returns. OnLost is never called.
        /// </summary>
        public void RegisterDefaultNetworkCallback(NetworkCallback callback) { if (Connected) callback.OnAvailable(new Network()); }
        /// <summary>
        /// The request is ignored, so this behaves exactly like registering for the default
        /// network. NetworkRequest.Builder ignores its capabilities too.
        /// </summary>
        public void RegisterNetworkCallback(NetworkRequest request, NetworkCallback callback) => RegisterDefaultNetworkCallback(callback);
        public void UnregisterNetworkCallback(NetworkCallback callback) { }

        public class NetworkCallback : Java.Lang.Object
        {
            public virtual void OnAvailable(Network network) { }
            public virtual void OnLost(Network network) { }
        }
    }

    public class Network : Java.Lang.Object { }

    public class NetworkRequest : Java.Lang.Object
    {
        public class Builder : Java.Lang.Object
        {
            public Builder AddCapability(NetCapability capability) => this;
            public NetworkRequest Build() => new NetworkRequest();
        }
    }

    public enum NetCapability { Internet = 12, Validated = 16 }

    public enum TransportType { Cellular = 0, Wifi = 1, Ethernet = 3 }

    public class NetworkCapabilities : Java.Lang.Object
    {
        /// <summary>
        /// Any capability is reported as present, and Wi-Fi is the only transport, unlike Android,
        /// where both reflect the real network.
        /// </summary>
        public bool HasCapability(NetCapability capability) => true;
        public bool HasTransport(TransportType transportType) => transportType == TransportType.Wifi;
    }

    public class NetworkInfo : Java.Lang.Object
    {
        public bool IsConnected => true;
        public bool IsConnectedOrConnecting => true;
        public bool IsAvailable => true;
        public ConnectivityType Type => ConnectivityType.Wifi;
        public string TypeName => "WIFI";
    }
}
