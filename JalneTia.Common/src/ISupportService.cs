/*
 * Opens a help article by id, sync or async, or a help section asynchronously.
 */
using System.Threading.Tasks;

namespace JalneTia
{
    public interface ISupportService
    {
        void GoToArticle(string articleId);
        Task GoToArticleAsync(string articleId);
        Task GoToSectionAsync(string sectionId);
    }
}
