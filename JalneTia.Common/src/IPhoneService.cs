/*
 * Sends a text, with the message optional, or places a call; each returns a bool.
 */
namespace JalneTia
{
    public interface IPhoneService
    {
        bool SendTextMessage(string phoneNumber, string message = null);

        bool MakePhoneCall(string phoneNumber);
    }
}
