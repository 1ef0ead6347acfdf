/*
 * Plain DTO with an integer Id and a Description.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class SafetyPromiseDto
    {
        public int Id { get; set; }
        public string Description { get; set; }
    }
}
