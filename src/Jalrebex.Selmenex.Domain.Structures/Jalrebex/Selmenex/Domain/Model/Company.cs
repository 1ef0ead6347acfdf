/*
 * Holds only a company description string.
 */
namespace Jalrebex.Selmenex.Domain.Model
{
    public class Company
    {
        public string Description { get; set; }
    }
}
