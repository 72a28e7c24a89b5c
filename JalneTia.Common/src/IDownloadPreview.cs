/*
 * Downloads a document or an image to a given path; each completes with a bool.
 */
using System.Threading.Tasks;

namespace JalneTia
{
	public interface IDownloadPreview
    {
        Task<bool> DownloadDocumentToPath(string path);
        Task<bool> DownloadImageToPath(string path);
    }
}
