using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.Logging;

namespace CA.Core.Components.Private
{
    internal class ComponentCommandExecutor : IComponentCommandExecutor
    {
        public async Task ExecuteCommandAsync(ComponentCommand command, ComponentContext context, CancellationToken cancellationToken)
        {
            if (command == null)
                return;

            var startInfo = new ProcessStartInfo(command.FileName, command.Arguments)
            {
                WorkingDirectory = command.WorkingDirectory,
                UseShellExecute = false,
                CreateNoWindow = true,
            };
            startInfo.EnvironmentVariables["COMPONENT_ID"] = context.Id;

            var exited = new TaskCompletionSource<int>();
            using (var process = new Process { StartInfo = startInfo, EnableRaisingEvents = true })
            {
                process.Exited += (sender, e) => exited.TrySetResult(process.ExitCode);
                try
                {
                    process.Start();
                }
                catch (Win32Exception e)
                {
                    throw new ComponentCommandException($"Command '{command.FileName}' of component {context.Id} could not start", e);
                }

                Log.Info("Running '{0} {1}' for component {2}", command.FileName, command.Arguments, context.Id);
                using (cancellationToken.Register(() => exited.TrySetCanceled()))
                {
                    var exitCode = await exited.Task.ConfigureAwait(false);
                    if (exitCode != 0)
                        throw new ComponentCommandException($"Command '{command.FileName}' of component {context.Id} exited with {exitCode}");
                }
            }
        }
    }
}
