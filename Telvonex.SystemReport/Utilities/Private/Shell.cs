namespace Telvonex.SystemReport.Utilities.Private
{
    using System.Diagnostics;
    using System.Threading;
    using System.Threading.Tasks;

    internal class Shell : IShell
    {
        public async Task RunProcessAsync(string fileName, string arguments, CancellationToken ct)
        {
            using (var process = Process.Start(new ProcessStartInfo(fileName, arguments) { UseShellExecute = true }))
            {
                if (process != null)
                {
#if NETCOREAPP
                    await process.WaitForExitAsync(ct);
#else
                    var exited = new TaskCompletionSource<bool>();
                    process.EnableRaisingEvents = true;
                    process.Exited += (s, e) => exited.TrySetResult(true);
                    using (ct.Register(() => exited.TrySetCanceled()))
                    {
                        if (!process.HasExited)
                        {
                            await exited.Task;
                        }
                    }
#endif
                }
            }
        }
    }
}
