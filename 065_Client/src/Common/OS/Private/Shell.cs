using System;
using System.Diagnostics;
using System.Threading.Tasks;
using Telvonex.Core.Contracts;
using Telvonex.Core.Threading;

namespace Client.Common.OS.Private
{
    /// <summary>
    ///     Handles functionality related to OS shell.
    /// </summary>
    internal class Shell : IShell, Configuration.Application.ServerLists.Private.Utility.IShell
    {
        internal const string DefaultArguments = "";

        private readonly Func<IProcess> processProvider;

        /// <summary>
        ///     Initializes a new instance of the <see cref="Shell" /> class.
        /// </summary>
        /// <param name="processProvider">Delegate that provides access to an OS process.</param>
        public Shell(Func<IProcess> processProvider)
        {
            Parameter.RequiresNotNull(processProvider);
            this.processProvider = processProvider;
        }

        /// <inheritdoc />
        public Task StartAsync(string command, string arguments = DefaultArguments, ProcessWindowStyle windowStyle = ProcessWindowStyle.Normal)
        {
            Parameter.RequiresNotNullOrWhiteSpace(command);
            // Arguments may be empty but must not be null.
            Parameter.RequiresNotNull(arguments);

            // The returned task completes once Start returns, not when the started process exits.
            return LongRunningTask.Run(() =>
            {
                var info = new ProcessStartInfo(command)
                {
                    Arguments = arguments,
                    WindowStyle = windowStyle,
                };

                // A new process instance is requested from the provider for every start.
                processProvider().Start(info);
            });
        }
    }
}
