using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Base queryservice
    /// <para>
    /// This is the base for  <see cref="Any"/> and <see cref="Count"/> part of our implementation of QueryServices.
    /// </para>
    /// </summary>
    public interface IBaseQueryService
    {
        /// <summary>
        /// Should agree with Count() &gt; 0.
        /// </summary>
        Task<bool> Any();
        /// <summary>
        /// Counts the stored rows of the service's own record type.
        /// </summary>
        Task<int> Count();
    }
}
