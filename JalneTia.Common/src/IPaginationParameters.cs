/*
 * Page size and page index for a paged request.
 */
namespace JalneTia
{
    public interface IPaginationParameters
    {
        int PageSize { get; set; }

        int PageIndex { get; set; }
    }
}
