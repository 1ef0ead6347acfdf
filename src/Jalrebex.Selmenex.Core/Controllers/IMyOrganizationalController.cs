using Jalrebex.Selmenex.Domain.Model;

namespace Jalrebex.Selmenex.Core.Controllers
{
    /// <summary>
    /// Interface for My orgnaizationalcontroll
    /// </summary>
    public interface IMyOrganizationalController
    {
        /// <summary>
        /// Call HasSelectedCompany first, because no company may be selected yet.
        /// </summary>
        Company GetCompany();
        bool HasSelectedCompany();
    }
}
