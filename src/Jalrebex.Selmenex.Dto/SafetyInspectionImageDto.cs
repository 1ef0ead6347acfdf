/*
 * Carries one image attached to a safety inspection, linked to it by SafetyInspectionId. It has
 * the same size, file, audit and content fields as BestPracticeImageDto.
 */
using System;

namespace Jalrebex.Selmenex.Dto
{
    public class SafetyInspectionImageDto : DescribedEntityDto
    {
        public int SafetyInspectionId { get; set; }

        /// <summary>
        /// Int64 so that sizes past the int range still fit.
        /// </summary>
        public Int64 Size { get; set; }

        public string FileName { get; set; }

        public string Extension { get; set; }

        public string UserName { get; set; }

        public string SystemAction { get; set; }

        public string DateModified { get; set; }

        public string DateCreated { get; set; }

        public string ImageData { get; set; }

    }
}
