/*
 * Holds paging input: a page number that starts at 1 and a page size that starts at 10, capped at
 * 500.
 */
namespace Jalrebex.Selmenex.Dto.Models
{
    public class PagingParameterModel
    {
        private const int MaxPageSize = 500;
        public int PageNumber { get; set; } = 1;
        private int _pageSize = 10;
        public int PageSize
        {
            get { return _pageSize; }
            // Values over the cap are clamped, not rejected, so 1000 becomes 500. Zero and
            // negative values pass through unchanged.
            set { _pageSize = (value > MaxPageSize) ? MaxPageSize : value; }
        }
    }
}
