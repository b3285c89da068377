/*
 * Holds a WPF window and reports it as loaded only when a window is set and loaded.
 */
using System.Windows;

namespace Client.Configuration.Cameras.MotionDetection;

public class WindowWrapper : IWindowWrapper
{
    public WindowWrapper(Window window)
    {
        Window = window;
    }

    public bool IsLoaded => Window != null && Window.IsLoaded;

    public Window Window { get; private set; }
}
