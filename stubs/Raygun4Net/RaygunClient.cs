// Stand-in for Raygun4Net's client (Mindscape.Raygun4Net), which is not served here. It builds each
// report as Raygun would, raises SendingMessage so handlers can change or cancel it, and keeps the
// reports it would have sent in SentMessages, each written to the device log in one line (message,
// user, tags): there is no Raygun server to post them to.
using System.Collections;
using Mindscape.Raygun4Net.Breadcrumbs;

namespace Mindscape.Raygun4Net
{
    public class RaygunSettings
    {
        public string ApiKey { get; set; }
        public bool CatchUnhandledExceptions { get; set; }
        public string ApplicationVersion { get; set; }
    }

    public class RaygunIdentifierMessage
    {
        public RaygunIdentifierMessage(string user)
        {
            Identifier = user;
        }

        public string Identifier { get; set; }
        public bool IsAnonymous { get; set; }
        public string UUID { get; set; }
    }

    public class RaygunMessageDetails
    {
        public string Error { get; set; }
        public IList<string> Tags { get; set; }
        public IDictionary UserCustomData { get; set; }
        public RaygunIdentifierMessage User { get; set; }
        public string Version { get; set; }
        public IList<RaygunBreadcrumb> Breadcrumbs { get; set; }
    }

    public class RaygunMessage
    {
        public DateTime OccurredOn { get; set; } = DateTime.UtcNow;
        public RaygunMessageDetails Details { get; set; } = new RaygunMessageDetails();
    }

    public class RaygunSendingMessageEventArgs : EventArgs
    {
        public RaygunSendingMessageEventArgs(RaygunMessage message)
        {
            Message = message;
        }

        public RaygunMessage Message { get; }
        public bool Cancel { get; set; }
    }

    public class RaygunClient
    {
        private static RaygunClient _current;

        public RaygunClient(RaygunSettings settings)
        {
            Settings = settings;
        }

        public static RaygunClient Current => _current ??= new RaygunClient(new RaygunSettings());

        public static RaygunClient Attach(string apiKey)
        {
            _current = new RaygunClient(new RaygunSettings { ApiKey = apiKey });
            return _current;
        }

        public RaygunSettings Settings { get; }
        public RaygunIdentifierMessage UserInfo { get; set; }
        public string ApplicationVersion { get; set; }
        public List<RaygunMessage> SentMessages { get; } = new List<RaygunMessage>();

        public event EventHandler<RaygunSendingMessageEventArgs> SendingMessage;

        public Task SendInBackground(Exception exception, IList<string> tags = null, IDictionary userCustomData = null)
        {
            Send(exception, tags, userCustomData);
            return Task.CompletedTask;
        }

        public void Send(Exception exception, IList<string> tags = null, IDictionary userCustomData = null)
        {
            var message = new RaygunMessage();
            message.Details.Error = exception?.ToString();
            message.Details.Tags = tags;
            message.Details.UserCustomData = userCustomData;
            message.Details.User = UserInfo;
            message.Details.Version = ApplicationVersion ?? Settings.ApplicationVersion;
            message.Details.Breadcrumbs = RaygunBreadcrumbs.TakeAll();

            var args = new RaygunSendingMessageEventArgs(message);
            SendingMessage?.Invoke(this, args);
            if (!args.Cancel)
            {
                lock (SentMessages)
                {
                    SentMessages.Add(message);
                }
                Android.Util.Log.Info("Raygun", $"report \"{exception?.Message.ReplaceLineEndings(" ")}\" user {message.Details.User?.Identifier} tags {string.Join(", ", message.Details.Tags ?? [])}");
            }
        }
    }

    public class RaygunBreadcrumb
    {
        public string Message { get; set; }
        public string Type { get; set; }
        public string Category { get; set; }
        public IDictionary<string, object> CustomData { get; set; }
        public DateTime Timestamp { get; set; } = DateTime.UtcNow;
    }
}

namespace Mindscape.Raygun4Net.Breadcrumbs
{
    /// <summary>
    /// Breadcrumbs recorded since the last report; the next report carries them.
    /// </summary>
    public static class RaygunBreadcrumbs
    {
        private const int MaxBreadcrumbs = 32;
        private static readonly List<RaygunBreadcrumb> _breadcrumbs = new List<RaygunBreadcrumb>();

        public static void Record(RaygunBreadcrumb breadcrumb)
        {
            lock (_breadcrumbs)
            {
                _breadcrumbs.Add(breadcrumb);
                if (_breadcrumbs.Count > MaxBreadcrumbs)
                {
                    _breadcrumbs.RemoveAt(0);
                }
            }
        }

        public static IList<RaygunBreadcrumb> TakeAll()
        {
            lock (_breadcrumbs)
            {
                var taken = _breadcrumbs.ToList();
                _breadcrumbs.Clear();
                return taken;
            }
        }
    }
}
