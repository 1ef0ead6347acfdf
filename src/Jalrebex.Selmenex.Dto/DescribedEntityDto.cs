/*
 * Pairs an int id with its text, and serves as the base of the image DTOs.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class DescribedEntityDto
    {
        public int Identity { get; set; }

        public string Description { get; set; }
    }
}
