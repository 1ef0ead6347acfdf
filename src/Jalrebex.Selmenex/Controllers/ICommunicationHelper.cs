/*
 * Backend exchange for the app: loading the application document and uploading each record kind as
 * a batch of DTOs together with the user's Profile. Every method reports a bool.
 * UploadBestPractice treats true from SaveBestPractices as the signal to clear its local store.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Dto;

namespace Jalrebex.Selmenex.Controllers
{
    public interface ICommunicationHelper
    {
        /// <summary>
        /// UpdateOnLoad on Android returns this result as its update check.
        /// </summary>
        Task<bool> LoadApplicationDocument();
        Task<bool> SaveBestPractices(BestPracticeDtos data, Profile profile);
        Task<bool> SaveCloseCalls(CloseCallDtos data, Profile profile);
        Task<bool> SaveDustAssessments(DustAssessmentDtos data, Profile profile);
        Task<bool> SaveInnovations(InnovationDtos data, Profile profile);
        Task<bool> SaveSafetyConversations(SafetyConversationDtos data, Profile profile);
        Task<bool> SaveSafetyInspections(SafetyInspectionDtos data, Profile profile);
        Task<bool> SaveVehicleInspections(VehicleInspectionDtos data, Profile profile);
        Task<bool> SaveSafetyBriefs(SafetyBriefDtos data, Profile profile);
        Task<bool> SaveStarterBriefs(StarterBriefDtos data, Profile profile);
        Task<bool> SaveSafetyExchanges(SafetyExchangeDtos data, Profile profile);
    }
}
