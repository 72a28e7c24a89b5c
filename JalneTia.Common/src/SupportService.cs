/*
 * Opens help centre articles and sections through the injected browser service, with SupportHelper
 * building each address.
 */
using Mellatra.Core.Infrastructure.Browser.Interfaces;

namespace JalneTia
{
    /// <summary>
    /// Opens help centre articles and sections in the browser.
    /// </summary>
    public class SupportService : ISupportService
    {
        private readonly IBrowserService _browserService;

        public SupportService(IBrowserService browserService)
        {
            _browserService = browserService;
        }

        /// <summary>
        /// Async void wrapper for callers that cannot await; a failure in OpenAsync is not returned
        /// to the caller.
        /// </summary>
        public async void GoToArticle(string articleId) => await GoToArticleAsync(articleId);

        public Task GoToArticleAsync(string articleId) => _browserService.OpenAsync(SupportHelper.GetArticleLink(articleId));

        public Task GoToSectionAsync(string sectionId) => _browserService.OpenAsync(SupportHelper.GetSectionLink(sectionId));
    }
}
