/*
 * A concrete chain step that passes Execute to the wrapped command and returns that command's bool
 * unchanged.
 */
using Jalrebex.Portable.Shared.interfaces;
using System;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Controllers
{
    public class ConnectionTest : ConnectionTestBase
    {
        public ConnectionTest(ICommandAsync command) : base(command)
        {
        }

        public override async Task<bool> Execute()
        {
            return await Command.Execute();
        }
    }
}
