/*
 * Describes one image attached to a close call. The inherited Identity and Description identify
 * it, and ImageData carries the image content as a string alongside its size, file name and
 * extension.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class CloseCallImageDto : DescribedEntityDto
    {
        public int CloseCallId { get; set; }

        public long Size { get; set; }

        public string FileName { get; set; }

        public string Extension { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        public string ImageData { get; set; }
    }
}
