namespace Client.Views.Tab;

/// <summary>
/// Service that forwards hotspot hotkey presses into the hotspot mechanism.
/// </summary>
public interface IHotkeyHotspotService
{
    /// <summary>
    /// Starts listening for hotkey notifications.
    /// </summary>
    void Start();

    /// <summary>
    /// Stops listening for hotkey notifications.
    /// </summary>
    void Stop();
}
