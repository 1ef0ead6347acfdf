/*
 * Base class for chain steps. It wraps an ICommandAsync, carries the text to display for the step,
 * and exposes the wrapped command's outcome through GetResult.
 */
using Jalrebex.Portable.Shared.interfaces;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Controllers
{
    public abstract class ConnectionTestBase : ICommandAsync
    {
        protected ICommandAsync Command;

        public string Text { get; set; }

		public abstract Task<bool> Execute();

        protected ConnectionTestBase(ICommandAsync command)
        {
            Command = command;
        }

        public IProcessResult GetResult()
        {
            // Gives null when the wrapped command does not implement IProcessResult.
            return Command as IProcessResult;
        }
    }
}
