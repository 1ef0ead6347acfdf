/*
 * Declares a single synchronous Start entry point with no arguments or result.
 */
namespace Jalrebex.Selmenex.Core.Controllers
{
    public interface ISelmenexApplicationController
    {
        void Start();
    }
}
