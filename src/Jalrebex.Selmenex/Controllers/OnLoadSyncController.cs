/*
 * A class with no fields and a constructor that does nothing.
 */
using Jalrebex.Selmenex.Core.Controllers;

namespace Jalrebex.Selmenex.Controllers
{
    public class OnLoadSyncController
    {
        public OnLoadSyncController()
        {
        }
    }
}
