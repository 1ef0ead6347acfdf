/*
 * Reports a validation outcome as a boolean and an optional message.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class ValidDto
    {
        public bool Valid { get; set; }

        public string Message { get; set; }
    }
}
