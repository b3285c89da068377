namespace Telvonex.Telemetry
{
    /// <summary>
    /// Sees every item before it is queued; returning false drops the item.
    /// </summary>
    public interface IExtendedTelemetryProcessor
    {
        bool Process(TelemetryItem item);
    }
}
