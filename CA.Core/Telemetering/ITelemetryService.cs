namespace CA.Core.Telemetering
{
    using System.Threading.Tasks;

    /// <summary>
    /// The program's periodic telemetry: started once the program runs, stopped (awaited) when it ends.
    /// </summary>
    public interface ITelemetryService
    {
        void Start();

        Task StopAsync();
    }
}
