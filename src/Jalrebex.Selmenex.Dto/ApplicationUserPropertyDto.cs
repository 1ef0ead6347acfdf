/*
 * Holds one property name and its value, both as plain strings.
 */
namespace Jalrebex.Selmenex.Dto
{
    public class ApplicationUserPropertyDto
    {
        public string Property { get; set; }

        public string Value { get; set; }
    }
}
