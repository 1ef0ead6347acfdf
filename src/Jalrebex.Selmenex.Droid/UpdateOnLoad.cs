/*
 * Android IUpdateOnLoad, registered with DependencyService. Each call resolves
 * ICommunicationHelper from StartUp.ServiceProvider and hands back its LoadApplicationDocument
 * task unchanged, so the bool result is that method's.
 */
using System.Threading.Tasks;
using Jalrebex.Selmenex.Controllers;
using Jalrebex.Selmenex.DependancyInterfaces;
using Microsoft.Extensions.DependencyInjection;

[assembly: Xamarin.Forms.Dependency(typeof(Jalrebex.Selmenex.Droid.UpdateOnLoad))]
namespace Jalrebex.Selmenex.Droid
{
    public class UpdateOnLoad : IUpdateOnLoad
    {
        public Task<bool> CheckforUpdates()
        {
            return StartUp.ServiceProvider.GetService<ICommunicationHelper>().LoadApplicationDocument();
        }
    }
}
