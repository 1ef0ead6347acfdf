using System.Threading.Tasks;

namespace Jalrebex.Selmenex.DependancyInterfaces
{
    /// <summary>
    /// Loads the application document through ICommunicationHelper.
    /// </summary>
    public interface IUpdateOnLoad
    {
        Task<bool> CheckforUpdates();
    }
}
