namespace Client.Application.DeepLinks;

/// <summary>
/// Interface for a deep link action.
/// </summary>
public interface IDeepLinkAction
{
    /// <summary>
    /// Executes the deep link action.
    /// </summary>
    /// <param name="telemetry">Trace id for webpage.</param>
    void Execute(ref DeepLinkTelemetry telemetry);
}
