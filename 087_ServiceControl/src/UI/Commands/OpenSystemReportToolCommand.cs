/*
 * Launches an external system report tool. Execute logs the start and calls ExecuteInternalAsync,
 * passing its task to CrashOnFaulted instead of awaiting it. The tool path joins the locations'
 * system report directory with the tool name from IToolsProvider. The arguments are an optional
 * dark-theme flag followed by the current UI culture name. The process runs through Task.Run, so
 * ProcessHelper.Exec waits on a pool thread rather than the UI thread, and the tool's return code
 * is logged once it ends.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.Core.Threading.CrashOnFaulted;
using CA.Core.ApplicationSettings;
using CA.Core.Processes;
using ServiceControl.UI.Tools;

namespace ServiceControl.UI.Commands
{
    public class OpenSystemReportToolCommand : ICommand
    {
        private readonly IToolsProvider toolsProvider;
        private readonly IThemeService themeService;
        private readonly ILocations locations;

        public OpenSystemReportToolCommand(IToolsProvider toolsProvider, IThemeService themeService,  ILocations locations)
        {
            this.toolsProvider = toolsProvider;
            this.themeService = themeService;
            this.locations = locations;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            Log.Info("ControlEvent - Start system report tool");
            ExecuteInternalAsync().CrashOnFaulted();
        }

        private async Task ExecuteInternalAsync()
        {
            string filePath = Path.Combine(locations.SystemReportFilesPath, toolsProvider.SystemReportToolName);
            // BuildArguments is called inside the lambda, so the theme and culture are read when
            // the pool work runs.
            int returnCode = await Task.Run(() => ProcessHelper.Exec(filePath, BuildArguments(), true));
            Log.Warn("Result code from system report tool was: {0}", returnCode);
        }

        private string BuildArguments()
        {
            // Example: dark theme with culture de-DE gives "--dark de-DE"; light theme gives "
            // de-DE", with a leading space from the empty flag.
            return GetThemeArgument() + " " + Thread.CurrentThread.CurrentUICulture.Name;
        }

        private string GetThemeArgument()
        {
            // Any theme for which IsLightThemeUsed returns false gets the dark flag.
            if (!themeService.IsLightThemeUsed())
            {
                return "--dark";
            }
            return string.Empty;
        }
    }
}
