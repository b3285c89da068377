/*
 * Holds the main window's position, window state and selected tab, plus a pending StartupOption,
 * for carrying across a restart. SetStartCommandHandled is the only mutator: it resets the option
 * to Normal so the pending action is not reported again.
 */
using System.Windows;

namespace Admin.Process
{
    public class StartupConfiguration
    {
        public StartupConfiguration(int left, int top, WindowState windowState, int tabIndex, StartupOption startupOptions)
        {
            this.Left = left;
            this.Top = top;
            this.WindowState = windowState;
            this.TabIndex = tabIndex;
            this.StartupOption = startupOptions;
        }

        public int Left { get; private set; }
        public int Top { get; private set; }
        public WindowState WindowState { get; private set; }
        public int TabIndex { get; private set; }
        public StartupOption StartupOption { get; private set; }

        public void SetStartCommandHandled()
        {
            this.StartupOption = StartupOption.Normal;
        }
    }
}
