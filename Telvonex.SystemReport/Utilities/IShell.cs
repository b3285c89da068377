namespace Telvonex.SystemReport.Utilities
{
    using System.Threading;
    using System.Threading.Tasks;

    /// <summary>
    /// Runs a program (e.g. Explorer showing the new report) and waits until it exits.
    /// </summary>
    public interface IShell
    {
        Task RunProcessAsync(string fileName, string arguments, CancellationToken ct);
    }
}
