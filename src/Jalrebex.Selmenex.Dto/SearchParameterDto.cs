/*
 * Holds three integer search criteria: filter, status and progress ids. Each defaults to 0 when it
 * is not set.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class SearchParameterDto
    {
        public int FilterId { get; set; }
        public int StatusId { get; set; }
        public int ProgressId { get; set; }
    }
}
