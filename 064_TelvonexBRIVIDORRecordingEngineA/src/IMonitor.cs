namespace Telvonex.BRIVIDOR.RecordingEngineAMP
{
    using System;
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Telvonex.BRIVIDOR.RecordingEngineAMP.Reports;

    /// <summary>
    /// Interface class holding monitor methods.
    /// </summary>
    internal interface IMonitor
    {
        /// <summary>
        /// Gets the monitor id.
        /// </summary>
        string Id { get; }

        /// <summary>
        /// Gets a value indicating whether the monitor is properly initialized or not.
        /// </summary>
        bool IsInitialized { get; }

        /// <summary>
        /// Gets a value indicating whether the monitor has been started or not.
        /// </summary>
        bool IsRunning { get; }

        /// <summary>
        /// Gets information about errors if the monitor is not properly initalized.
        /// </summary>
        Error Error { get; }

        /// <summary>
        /// Gets a list of measurables made during monitoring.
        /// </summary>
        List<Measurable> Measurables { get; }

        /// <summary>
        /// Gets a dictionary of monitor specific properties.
        /// </summary>
        Dictionary<string, string> Properties { get; }

        /// <summary>
        /// Starts the monitor without blocking the caller.
        /// </summary>
        Task StartAsync(DateTime startTime);

        /// <summary>
        /// Stops the monitor without blocking the caller.
        /// </summary>
        Task StopAsync();
    }
}
