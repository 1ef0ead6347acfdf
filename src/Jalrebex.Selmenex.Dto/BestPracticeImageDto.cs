/*
 * Carries one image attached to a best practice, linked to it by BestPracticeId, with size, file
 * name, extension, audit fields and the image content as a string, on top of whatever
 * DescribedEntityDto carries.
 */
using System;

namespace Jalrebex.Selmenex.Dto
{
    public class BestPracticeImageDto : DescribedEntityDto
    {
        public int BestPracticeId { get; set; }

        /// <summary>
        /// Int64 so that sizes past the int range of about 2 GB still fit.
        /// </summary>
        public Int64 Size { get; set; }

        public string FileName { get; set; }

        public string Extension { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        public string ImageData { get;  set; }

    }
}
