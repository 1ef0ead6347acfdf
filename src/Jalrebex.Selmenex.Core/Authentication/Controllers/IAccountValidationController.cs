/*
 * Asynchronously checks whether the account with the given user name is valid.
 */
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Core.Authentication.Controllers
{
    public interface IAccountValidationController
    {
        Task<bool> ValidateUserAccount(string username);
    }
}
