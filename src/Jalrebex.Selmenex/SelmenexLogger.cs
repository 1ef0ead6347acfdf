/*
 * Declares an empty class with only a parameterless constructor.
 */
namespace Jalrebex.Selmenex
{
    public class SelmenexLogger
    {
        public SelmenexLogger()
        {
           
        }
    }
}
