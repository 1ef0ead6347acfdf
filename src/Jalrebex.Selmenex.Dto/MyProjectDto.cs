/*
 * Describes a user's link to a project by ProjectId, with flags for Enabled, Notification and
 * ReadOnly, on top of DescribedEntityDto.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class MyProjectDto : DescribedEntityDto
    {
        public int ProjectId { get; set; }

        public bool Enabled { get; set; }

        public bool Notification { get; set; }

        public bool ReadOnly { get; set; }
    }
}
