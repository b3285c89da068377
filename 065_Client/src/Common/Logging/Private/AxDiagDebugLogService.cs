/*
 * Turns diagnostic logging on or off for a fixed list of media components by writing settings for
 * each component under the current user's registry. Both public calls run one loop that, for each
 * name, opens a key under SOFTWARE\Telvonex Communications and writes a log file path in the
 * client's current-version log folder, a file count, a file size and a file and a console level.
 * Only the two levels differ between enabling and disabling. A non-fatal failure for one component
 * is logged as a warning and the loop goes on to the next.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Telvonex.Core.Logging;
using CA.Core.ApplicationSettings;
using CA.Core.RegistryAccess;

namespace Client.Common.Logging.Private;

internal class AxDiagDebugLogService : IAxDiagDebugLogService
{
    private const string FilePathKey = "logpath";
    private const string FileCountKey = "NbrFiles";
    private const string FileSizeKey = "FileSizeKB";
    private const string FileLogLevelKey = "DBGFile";
    private const string ConsoleLogLevelKey = "DBGView";

    private const int FileCount = 5;
    private const int FileSize = 1024 * 1024;
    /// <summary>
    /// When enabling, both the file level and the console level are set to 3, and when disabling
    /// they are set to 0.
    /// </summary>
    private const int EnabledLogLevel = 3;
    private const int DisabledLogLevel = 0;

    private static readonly string[] ComponentNames =
    [
        "TELVONEX H264 Decoder DMO",
        "TELVONEX H265 Decoder DMO",
        "TELVONEX AV1 Decoder DMO",
        "TELVONEX MJPEG Decoder DMO",
        "PribeVo Source Filter",
        "Telvonex Video Renderer",
        "TelvonexMediaEngine",
    ];

    private readonly IRegistryAccessorFactory registryAccessorFactory;

    public AxDiagDebugLogService(IRegistryAccessorFactory registryAccessorFactory)
    {
        this.registryAccessorFactory = registryAccessorFactory;
    }

    public void EnableAxDiagLogging() => SetComponentLoggingEnabled(true);

    public void DisableAxDiagLogging() => SetComponentLoggingEnabled(false);

    private void SetComponentLoggingEnabled(bool enabled)
    {
        foreach (var componentName in ComponentNames)
        {
            try
            {
                // Catching per component keeps one failing key from stopping the rest, and the
                // info line is logged only when the write did not throw.
                SetRegistryValuesForComponent(componentName, enabled);
                Log.Info($"Set logging for '{componentName}' to {enabled}");
            }
            catch (Exception e) when (e.IsNotFatal())
            {
                Log.Warn($"Failed to set logging for '{componentName}' to {enabled}: {e}");
            }
        }
    }

    private void SetRegistryValuesForComponent(string componentName, bool enabled)
    {
        // The doubled braces leave a literal {0} for string.Format, so "Telvonex Video Renderer"
        // yields SOFTWARE\Telvonex Communications\Telvonex Video Renderer.
        const string componentRegistryRoot = $@"SOFTWARE\Telvonex Communications\{{0}}";

        var accessor = this.registryAccessorFactory.CreateCurrentUser(string.Format(componentRegistryRoot, componentName));

        // Path, count and size are written the same way whether logging is being enabled or
        // disabled.
        var values = new Dictionary<string, object>
        {
            { FilePathKey, GetLogFilePathForComponent(componentName) },
            { FileCountKey, FileCount },
            { FileSizeKey, FileSize },
            { FileLogLevelKey, enabled ? EnabledLogLevel : DisabledLogLevel },
            { ConsoleLogLevelKey, enabled ? EnabledLogLevel : DisabledLogLevel },
        };

        accessor.Set(values);
    }

    private static string GetLogFilePathForComponent(string componentName)
    {
        // Settings are looked up again for each component rather than once per loop.
        var locations = SettingsService.Get<ILocations>();
        var logFolderPath = locations.ClientLogsFolderPathCurrentVersion;

        // None of the names contain a dot, so ".log" is appended, e.g. "Telvonex Video Renderer"
        // becomes "Telvonex Video Renderer.log". A dot in a name would have its trailing text
        // replaced.
        var componentLogFileName = Path.ChangeExtension(componentName, ".log");

        return Path.Combine(logFolderPath, componentLogFileName);
    }
}
