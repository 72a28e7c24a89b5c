namespace JalneTia;

/// <summary>
/// What sort of client is sending the data.
/// </summary>
public enum ClientType
{
    /// <summary>
    /// Unknown is 0, so an unset client type reads as Unknown.
    /// </summary>
    Unknown = 0,
    Server = 1,
    Silverlight = 2,
    IOS = 3,
    Android = 4,
    HTML = 5,
}
