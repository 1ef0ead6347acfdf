/*
 * Write and table operations for close calls, hazard images and feature LSR records. Close calls
 * and hazard images can be updated, while LSR records can only be added or deleted. Each table
 * should exist before rows are written to it.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface ICloseCallCommandService
    {
        Task AddCloseCall(CloseCall item);
        Task AddHazardImage(HazardImage item);
        Task CreateCloseCallTable();
        Task CreateHazardImageTable();
        Task DeleteCloseCall(CloseCall item);
        Task DeleteHazardImage(HazardImage item);
        Task DropCloseCallTable();
        Task DropHazardImageTable();
        Task UpdateCloseCall(CloseCall item);
        Task UpdateHazardImage(HazardImage item);
        Task AddFeatureLsr(FeatureLsr item);
        Task DeleteFeatureLsr(FeatureLsr item);
        Task DropFeatureLsrTable();
        Task CreateFeatureLsrTable();
    }
}
