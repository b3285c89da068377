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
                    await process.WaitForExitAsync(ct);
                }
            }
        }
    }
}
