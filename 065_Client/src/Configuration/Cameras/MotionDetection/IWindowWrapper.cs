using System.Windows;

namespace Client.Configuration.Cameras.MotionDetection;

/// <summary>
/// Gives access to a WPF window, which may be null, so callers can test whether it has loaded.
/// </summary>
public interface IWindowWrapper
{
    Window? Window { get; }

    /// <summary>
    /// Determines whether the window is in Loaded state.
    /// </summary>
    bool IsLoaded { get; }
}
