/*
 * Extends the id and description pair with a division id and enabled, notification and read-only
 * flags.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class MyDivisionDto : DescribedEntityDto
    {
        public int DivisionId { get; set; }

        public bool Enabled { get; set; }

        public bool Notification { get; set; }

        public bool ReadOnly { get; set; }
    }
}
