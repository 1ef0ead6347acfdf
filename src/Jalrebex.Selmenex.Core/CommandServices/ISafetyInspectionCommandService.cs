/*
 * Contract met by SafetyInspectionCommandService: add, update and delete for inspections, answers
 * and feature images, and create or drop for each of their three tables. Unlike the brief
 * services, every entity type can be updated here. Tables must be created before rows are written,
 * and each drop removes all of that table's rows.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Sqlite;

namespace Jalrebex.Selmenex.Core.CommandServices
{
    public interface ISafetyInspectionCommandService
    {
        Task AddSafetyInspection(SafetyInspection item);
        Task UpdateSafetyInspection(SafetyInspection item);
        Task DeleteSafetyInspection(SafetyInspection item);
        Task AddSafetyInspectionAnswer(SafetyInspectionAnswer item);
        Task UpdateSafetyInspectionAnswer(SafetyInspectionAnswer item);
        Task DeleteSafetyInspectionAnswer(SafetyInspectionAnswer item);
        Task AddFeatureImage(FeatureImage item);
        Task UpdateFeatureImage(FeatureImage item);
        Task DeleteFeatureImage(FeatureImage item);
        Task CreateSafetyInspectionTable();
        Task CreateSafetyInspectionAnswerTable();
        Task CreateFeatureImageTable();
        Task DropSafetyInspectionTable();
        Task DropSafetyInspectionAnswerTable();
        Task DropFeatureImageTable();
    }
}
