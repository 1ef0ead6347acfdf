/*
 * Plain holder for a header, image location and description, with no behavior.
 */
namespace Jalrebex.Selmenex.Model
{
    public class CompanyValue
    {
        public string Header { get; set; }
        public string ImageUrl { get; set; }
        public string Description { get; set; }
    }
}
