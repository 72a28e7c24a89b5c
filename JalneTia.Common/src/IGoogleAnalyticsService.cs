/*
 * Analytics contract: send events, screens and custom dimensions, and fetch referrer info with
 * attribution tags. It times screen loads, named traces and file uploads through start and stop
 * pairs.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace JalneTia
{
    public interface IGoogleAnalyticsService
	{
		void SendEvent( string category, string action, string label, float value = 0 );
        void SendScreen(string screenName);
        /// <summary>
        /// companySize is nullable, so the dimension can be sent without a size.
        /// </summary>
        void SendCustomDimension(string screenView, string industry, bool isAdmin, string subscriptionType, string role, int? companySize, bool isTestUser);
        Task<(string, List<SignupAttributionTag>)> GetReferrerInfo();
        void StartLoadTime(string screenName, GACaptureType captureType);
        void StopLoadTime(string screenName, GACaptureType captureType);
        /// <summary>
        /// A trace-name overload of the load timer; only this form has a matching cancel method.
        /// </summary>
        void StartLoadTime(string traceName);
        void StopLoadTime(string traceName);
        void CancelLoadTime(string traceName);
        /// <summary>
        /// Per-file upload timing takes an extension and a nullable size; the total timing takes a
        /// file count.
        /// </summary>
        void StartUploadTime(string fileExtension, int? fileSize);
        void StopUploadTime();
        void StartTotalUploadTime(int numberOfFiles);
        void StopTotalUploadTime();
    }
}
