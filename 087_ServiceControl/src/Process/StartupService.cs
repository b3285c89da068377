/*
 * Carries window layout and a pending command across a relaunch of the application with
 * administrator rights. RestartAsAdministrator captures the main window's position, state and
 * selected tab with the requested operation. It encodes them as one startupOptions= argument of
 * five semicolon-separated integers, starts the same executable elevated and shuts this instance
 * down. In the new process, AddStartupOptions finds that argument and parses it back into
 * StartupOptions, which stays null when the argument is absent.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;
using ServiceControl.Data;

namespace ServiceControl.Process
{
    [SingleInstance]
    public class StartupService : IStartupService
    {
        private const string StartupArgName = "startupOptions=";

        /// <summary>
        /// For example, left 100, top 50, Maximized (2), tab 1 and operation 3 format as
        /// startupOptions=100;50;2;1;3, with enums written as integers.
        /// </summary>
        private static readonly CompositeFormat StartupArg =
            CompositeFormat.Parse($"{StartupArgName}{{0}};{{1}};{{2}};{{3}};{{4}}");

        // Left; Top; WindowState; TabIndex; StartupOperation

        private readonly IServiceControlConfiguration serviceControlConfiguration;

        public StartupService(IServiceControlConfiguration serviceControlConfiguration)
        {
            this.serviceControlConfiguration = serviceControlConfiguration;
        }

        public StartupConfiguration StartupOptions { get; private set; }

        public void AddStartupOptions(string[] args)
        {
            // SingleOrDefault throws if more than one argument has the prefix; with none,
            // StartupOptions is left unchanged.
            var options = args.SingleOrDefault(s => s.StartsWith(StartupArgName, StringComparison.Ordinal));
            if (options == null)
            {
                Log.Debug("No startup options received");
                return;
            }

            var config = ConvertArgsStartupOptions(options);
            Log.Info(
                "Adding startup options:Left='{0}', Top='{1}', TabIndex='{2}', WindowState='{3}', StartCommand='{4}'",
                config.Left, config.Top, config.TabIndex, config.WindowState, config.StartupOption);

            StartupOptions = config;
        }

        /// <summary>
        ///     Restart calls this to relaunch the process as an administrator.
        ///     The startCommand is provided to the restarted process so
        ///     that it can complete the operation.
        /// </summary>
        /// <param name="startCommand">The start command for the process being restarted.</param>
        /// <returns>Flag indicating success (true) or failed/cancelled (false)</returns>
        public bool RestartAsAdministrator(StartupOption startCommand)
        {
            Log.Debug("Finding tab control to get selected index.");
            // The main window must contain an element named MainTabControl; without it the restart
            // throws instead of returning false.
            if (System.Windows.Application.Current.MainWindow.FindName("MainTabControl") is not TabControl tabControl)
            {
                Log.Debug("The tab control is null.");
                throw new InvalidOperationException("Invalid tab control item.");
            }

            // Window coordinates are doubles and are truncated to int, so 100.7 becomes 100.
            var config = new StartupConfiguration((int)System.Windows.Application.Current.MainWindow.Left,
                (int)System.Windows.Application.Current.MainWindow.Top,
                System.Windows.Application.Current.MainWindow.WindowState, tabControl.SelectedIndex,
                startCommand);
            var processModuleFileName = System.Diagnostics.Process.GetCurrentProcess().MainModule.FileName;
            var startupArgs = CreateStartupArgsString(config);
            Log.Info("Executing '{0}' with args '{1}'", serviceControlConfiguration.ConsoleConfiguration.ConsoleName,
                startupArgs);

            // UseShellExecute with the runas verb asks Windows to start the process elevated,
            // which shows the UAC prompt.
            var processInformation = new ProcessStartInfo
            {
                FileName = processModuleFileName,
                Arguments = startupArgs,
                UseShellExecute = true,
                Verb = "runas"
            };

            var process = new System.Diagnostics.Process
            {
                StartInfo = processInformation
            };

            // Declining the prompt raises Win32Exception; false is returned and this instance
            // keeps running.
            try
            {
                process.Start();
            }
            catch (Win32Exception ex)
            {
                Log.Info($"Failed to restart as administrator: {ex.Message}");
                return false;
            }

            // This instance shuts down only after the elevated process has started, so a failed
            // start leaves it open.
            System.Windows.Application.Current.Shutdown();
            return true;
        }

        private static StartupConfiguration ConvertArgsStartupOptions(string args)
        {
            var valueString = args.Substring(StartupArgName.Length);

            Log.Info("ValueString = {0}", valueString);

            var values = valueString.Split(';');
            foreach (var value in values)
            {
                Log.Info("values = {0}", value);
            }

            // Invariant culture matches the formatting side. Fewer than five fields throw
            // IndexOutOfRangeException and a non-numeric field throws FormatException, while the
            // enum casts accept any integer.
            return new StartupConfiguration(
                int.Parse(values[0], CultureInfo.InvariantCulture),
                int.Parse(values[1], CultureInfo.InvariantCulture),
                (WindowState)int.Parse(values[2], CultureInfo.InvariantCulture),
                int.Parse(values[3], CultureInfo.InvariantCulture),
                (StartupOption)int.Parse(values[4], CultureInfo.InvariantCulture));
        }

        private static string CreateStartupArgsString(StartupConfiguration startupOptions)
        {
            return string.Format(CultureInfo.InvariantCulture,
                StartupArg,
                startupOptions.Left,
                startupOptions.Top,
                (int)startupOptions.WindowState,
                startupOptions.TabIndex,
                (int)startupOptions.StartupOption);
        }
    }
}
