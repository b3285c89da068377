namespace CA.Core.Telemetring
{
    /// <summary>The area a telemetry event belongs to (ACM products).</summary>
    public enum TelemetryCategory
    {
        General,
        ApplicationError,
        UserInterface,
        Client,
        Feature,
        Ux,
        Sip,
        DeviceSetConfiguration,
        DeviceWarranty,
        UpgradeFirmware,
        AcpCam
    }
}
