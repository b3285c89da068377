/*
 * Restarts the admin application and carries over its window position, window state, selected tab
 * and a pending startup action. RestartAsAdministrator captures the main window in a
 * StartupConfiguration, serializes it with CreateStartupArgsString, starts the console executable
 * hidden and then shuts the current application down. ConvertArgsStartupOptions parses that
 * serialized form back, and AddStartupOptions stores a configuration in StartupOptions.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using WinForms = System.Windows.Forms;

namespace Admin.Process
{
    [SingleInstance]
    public class StartupService : IStartupService
    {
        /// <summary>
        /// Field order is Left;Top;WindowState;TabIndex;StartupOption, all integers, and
        /// ConvertArgsStartupOptions reads them by the same positions.
        /// </summary>
        private const string StartupArg = "startupOptions={0};{1};{2};{3};{4}";
        private const string WaitAndStartProcessArg = "--waitAndStartProcess=";

        private readonly Data.IAdminConfiguration adminConfiguration;

        public StartupService(Data.IAdminConfiguration adminConfiguration)
        {
            this.adminConfiguration = adminConfiguration;
        }

        public StartupConfiguration StartupOptions { get; private set; }

        public void AddStartupOptions(StartupConfiguration startupConfiguration)
        {
            Log.Info($"Adding startup options:Left='{startupConfiguration.Left}', Top='{startupConfiguration.Top}', TabIndex='{startupConfiguration.TabIndex}', WindowState='{startupConfiguration.WindowState}', StartCommand='{startupConfiguration.StartupOption}'");
            StartupOptions = startupConfiguration;
        }

        public bool RestartAsAdministrator(StartupOption startCommand)
        {
            Log.Debug("Finding tab control to get selected index.");
            // The main window must contain an element named "MainTabControl"; otherwise the
            // restart is refused with an exception before anything is launched.
            if (Application.Current.MainWindow.FindName("MainTabControl") is TabControl tabControl == false)
            {
                Log.Debug("The tab control is null.");
                throw new InvalidOperationException("Invalid tab control item.");
            }
            // The casts truncate the window's double coordinates, for example Left 100.7 becomes
            // 100.
            var startupOptions = 
                new StartupConfiguration((int)Application.Current.MainWindow.Left, 
                (int)Application.Current.MainWindow.Top, 
                Application.Current.MainWindow.WindowState, 
                tabControl.SelectedIndex, 
                startCommand);
            var arguments = CreateStartupArgsString(startupOptions);

            var adminLocation = Assembly.GetEntryAssembly().Location;
            // For example: --waitAndStartProcess="C:\App\Admin.exe|startupOptions=100;50;0;2;2".
            // The quotes keep it as one argument, and '|' separates the executable path from its
            // options.
            var args = $"{WaitAndStartProcessArg}\"{adminLocation}|{arguments}\"";

            Log.Info("Executing '{0}' with args '{1}'", adminConfiguration.ConsoleConfiguration.ConsoleName, args);
            var startInfo = new ProcessStartInfo
                            {
                                FileName = Path.Combine(WinForms.Application.StartupPath, adminConfiguration.ConsoleConfiguration.ConsoleName),
                                Arguments = args,
                                WindowStyle = ProcessWindowStyle.Hidden
                            };

            var executableProcess = new System.Diagnostics.Process { StartInfo = startInfo };
            try
            {
                executableProcess.Start();
            }
            catch (Win32Exception e)
            {
                Log.Info($"Failed to restart as administrator: {e.Message}");
                // On failure the current application keeps running and the caller gets false.
                return false;
            }

            // Shutdown happens only after the console process has started, so false always means
            // the application is still open.
            Application.Current.Shutdown();
            return true;
        }

        public static StartupConfiguration ConvertArgsStartupOptions(string args)
        {
            // Takes everything after the first '='; if there is no '=', IndexOf returns -1 and the
            // whole string is used.
            var value = args.Substring(args.IndexOf('=') + 1);
            Log.Info("ValueString = {0}", value);
            var values = value.Split(';');
            foreach (var item in values)
            {
                Log.Info("values = {0}", item);
            }
            // Fewer than five fields throws IndexOutOfRangeException and a non-numeric field
            // throws FormatException; the enum casts accept any integer without range checks.
            return new StartupConfiguration(
                int.Parse(values[0], CultureInfo.InvariantCulture),
                int.Parse(values[1], CultureInfo.InvariantCulture),
                (WindowState)int.Parse(values[2], CultureInfo.InvariantCulture),
                int.Parse(values[3], CultureInfo.InvariantCulture),
                (StartupOption)int.Parse(values[4], CultureInfo.InvariantCulture));
        }

        private static string CreateStartupArgsString(StartupConfiguration startupOptions)
        {
            // For example, Left 10, Top 20, Maximized (2), tab 1 and RestartAndInstallDevicePack
            // (3) give "startupOptions=10;20;2;1;3".
            return string.Format(
                CultureInfo.InvariantCulture, 
                StartupArg, 
                startupOptions.Left, 
                startupOptions.Top, 
                (int)startupOptions.WindowState, 
                startupOptions.TabIndex, 
                (int)startupOptions.StartupOption);
        }
    }
}
