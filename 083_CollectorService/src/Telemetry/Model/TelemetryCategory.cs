namespace CollectorService.Telemetry.Model;

/// <summary>Classification of different first-level categories of telemetry information. </summary>
public enum TelemetryCategory
{
    /// <summary>Something happened with the process of starting and stopping the collector-service (not the collector-executable).</summary>
    CollectorExecutor = 0,

    /// <summary>Data concerning a crash of the collector-executable (not the collector-service).</summary>
    CollectorExecutableCrashData = 1,

    /// <summary>Process cancellation-token was invoked. This might be expected from the service manager (but still useful to know)</summary>
    CollectorServiceCancellation = 2,

    /// <summary>An unexpected uncaught exception occurred somewhere in the collector-service software. This stops the collector-service.</summary>
    CollectorServiceUnhandledException = 3,

    /// <summary>Data concerning metrics scraping of collector-executable metrics and aggregation of these metrics.</summary>
    CollectorMetrics = 4,

    /// <summary>Something has happened that we want to take note of to understand component status in the future.</summary>
    ComponentHeartbeat = 5,

    /// <summary>Something went wrong when shutting down the collector-service.</summary>
    CollectorShutdown = 6,

    /// <summary>Something happened with the certificate of the ACS server when validating the communication with it.</summary>
    AcsServerCertificate = 7,

    /// <summary> Something happened with the communication with the ACS server.</summary>
    AcsApiCommunication = 8,
}
