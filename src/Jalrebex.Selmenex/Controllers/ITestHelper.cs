/*
 * Checks run by the connection-test chains, each for a given Profile: network presence,
 * authentication returning SystemInfo, third-party authorisation and verification, and pushing
 * user properties.
 */
using System.Threading.Tasks;
using Jalrebex.Portable.Shared.Structures;

namespace Jalrebex.Selmenex.Controllers
{
    public interface ITestHelper
    {
        Task<SystemInfo> CanAuthenticateV2(Domain.Structures.Profile profile);
        Task<bool> CheckThirdPartyAuthorisation(Domain.Structures.Profile profile);
        Task<bool> HasNetwork();
        Task<bool> SetUserProperties(Domain.Structures.Profile profile);
        Task<bool> VerifyThirdParty(Domain.Structures.Profile profile);
    }
}
