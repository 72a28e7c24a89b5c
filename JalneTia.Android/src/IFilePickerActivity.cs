using Android.Content;
using Android.Net;
using Uri = Android.Net.Uri;
using System.Threading.Tasks;

namespace JalneTia
{
    /// <summary>
    /// File picker activity.
    /// </summary>
    public interface IFilePickerActivity
    {
        /// <summary>
        /// Start an activity with a return value now available in the newer Android X
        /// </summary>
        /// <param name="intent"></param>
        /// <param name="requestCode"></param>
        /// <returns></returns>
        Task<Uri[]> StartActivityForResultAsync(Intent intent, int requestCode);
    }
}
