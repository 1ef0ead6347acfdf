/*
 * Runs an ordered list of checks, network first and then authentication, with each check wrapped
 * in a ConnectionTest. The chain stops at the first step that neither succeeded nor allows
 * continuing. After each step, the ProcessResult event receives that step's result, so a listener
 * can follow progress one step at a time. Derived controllers append further steps in their own
 * constructors.
 */
using Jalrebex.Selmenex.Core;
using Jalrebex.Selmenex.Core.Authentication.Controllers;
using Jalrebex.Selmenex.Domain.Structures;
using Jalrebex.Selmenex.Resx;
using Jalrebex.Portable.Shared.interfaces;
using Microsoft.Extensions.DependencyInjection;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Jalrebex.Selmenex.Controllers
{
    public class ConnectionTestController : List<ConnectionTest>, ICommandAsync
    {
        private readonly IProfileManager _profileManager;
        
        /// <summary>
        /// Loaded in this constructor, which runs before any derived constructor body, so derived
        /// classes can pass it to the steps they add.
        /// </summary>
        internal Profile _profile;

        public EventHandler<ProcessResultArgs> ProcessResult { get; set; }

        public ConnectionTestController(ITestHelper testHelper)
        {
            _profileManager = StartUp.ServiceProvider.GetService<IProfileManager>();

            // Blocks until the profile has been fetched, so _profile is set before the
            // CanAuthenticate step is built with it.
            Task.Run(async () => _profile = await _profileManager.GetProfile()).Wait();

            var connectionTest1 = new ConnectionTest(new HasNetwork(testHelper) { Index = 0, Name = "1", CanContinue = false });
            connectionTest1.Text = AppResources.TxtIsConnected;
            Add(connectionTest1);

            var connectionTest2 = new ConnectionTest(new CanAuthenticate(testHelper, _profile) { Index = 1, Name = "2", CanContinue = false });
            connectionTest2.Text = AppResources.TxtVerifyingCredentials;
            Add(connectionTest2);
        }

        public async Task<bool> Execute()
        {
            //circuitbreak
            int index = 0;
            while (index < Count)
            {
                var command = this[index];

                await command.Execute();

                ProcessResult?.Invoke(this, new ProcessResultArgs(command.GetResult()));

                // Both steps built here set CanContinue to false. For example, a failed network
                // check at index 0 raises its event and then ends the loop, so authentication
                // never runs.
                if (!NextCommand(command.GetResult()))
                {
                    break;
                }

                index++;
            }
            return true;
        }

        private static bool NextCommand(IProcessResult result)
        {
            return result.Success || result.CanContinue;
        }
    }
}
