namespace CA.Core.Telemetring
{
    /// <summary>Names of the values sent with a telemetry event (ACM products).</summary>
    public enum TelemetryProperty
    {
        Language,
        Theme,
        FirmwareVersion,
        MacAddress,
        Model,
        OperationId,
        SiteHash,
        SystemHash,
        SystemHashMachineIndependent,
    }
}
