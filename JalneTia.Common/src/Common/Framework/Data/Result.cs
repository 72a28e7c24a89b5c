namespace JalneTia.Framework
{
    /// <summary>
    /// The outcome of a server operation that answers only success or failure.
    /// </summary>
    public class Result
    {
        public bool Success { get; set; }
    }
}

namespace JalneTia
{
    /// <summary>
    /// A server outcome that carries the reason text when it failed.
    /// </summary>
    public class ResultWithError : JalneTia.Framework.Result
    {
        public string ErrorMessage { get; set; }
    }
}
