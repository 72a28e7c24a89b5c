/*
 * Gives shared code texting and calling on Android by forwarding each request to a PhoneHelper
 * built once from the given context.
 */
using Android.Content;

namespace JalneTia
{
    public class MonoDroidPhoneService : IPhoneService
    {
        private PhoneHelper _phoneHelper;

        public MonoDroidPhoneService(Context context)
        {
            _phoneHelper = new PhoneHelper(context);
        }

        /// <summary>
        /// Returns whatever the phone helper reports for the request.
        /// </summary>
        public bool SendTextMessage(string phoneNumber, string message = null)
        {
            // The message defaults to null and is passed on as is, so the helper decides how an
            // empty body is handled.
            return _phoneHelper.SendTextMessage(phoneNumber, message);
        }

        public bool MakePhoneCall(string phoneNumber)
        {
            return _phoneHelper.MakePhoneCall(phoneNumber);
        }
    }
}
