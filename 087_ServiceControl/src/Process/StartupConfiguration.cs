/*
 * Holds the window position, window state, selected tab and pending start operation that
 * StartupService encodes into a relaunch argument and decodes in the new process.
 * SetStartCommandHandled resets the operation to Normal so the command is acted on once.
 */
using System.Windows;

namespace ServiceControl.Process
{
    public class StartupConfiguration
    {
        public StartupConfiguration(int left, int top, WindowState windowState, int tabIndex,
            StartupOption startupOptions)
        {
            Left = left;
            Top = top;
            WindowState = windowState;
            TabIndex = tabIndex;
            StartupOption = startupOptions;
        }

        public int Left { get; private set; }

        public int Top { get; private set; }

        public WindowState WindowState { get; private set; }

        public int TabIndex { get; private set; }

        public StartupOption StartupOption { get; private set; }

        public void SetStartCommandHandled()
        {
            StartupOption = StartupOption.Normal;
        }
    }
}
