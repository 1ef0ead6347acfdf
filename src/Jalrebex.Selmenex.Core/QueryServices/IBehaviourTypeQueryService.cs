using Jalrebex.Selmenex.Domain;
using System.Collections.Generic;

namespace Jalrebex.Selmenex.Core.QueryServices
{
    /// <summary>
    /// Interface for Behaviour type queryservice
    /// <para>
    /// .
    /// <list type="">
    /// <see cref="GetAll()"/>
    /// </list>
    /// </para>
    /// </summary>
    public interface IBehaviourTypeQueryService
    {
        /// <summary>
        /// Returns the behaviour types, each with an identity and a description.
        /// </summary>
        IEnumerable<IDescribedEntity> GetAll();
    }
}
