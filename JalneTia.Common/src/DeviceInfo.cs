/*
 * Holds the client type, OS and client versions, app level and SDK version of a device.
 */
namespace JalneTia;

public class DeviceInfo
{
    public ClientType ClientType { get; set; }
    public string OSVersion { get; set; }
    public string ClientVersion { get; set; }
    public int AppLevel { get; set; }
    public int SDKVersion { get; set; }
}
