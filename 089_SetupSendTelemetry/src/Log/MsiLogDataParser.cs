namespace Setup.SendTelemetry.Log;

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Setup.CustomActions.Data;
using Wrappers;

/// <summary>
/// Reads a verbose Windows Installer log ("Action start 10:00:01: Name.", "Action ended 10:00:05: Name. Return
/// value 3.", "MainEngineThread is returning 1603") in any of the languages LanguageManager knows; the language is
/// the first whose action-start marker a line begins with.
/// </summary>
internal static class MsiLogDataParser
{
    private const string DefaultTimeFormat = "HH:mm:ss:";
    private static readonly Regex ReturningExitCode = new(@"MainEngineThread is returning (-?\d+)", RegexOptions.Compiled);

    public static MsiLogData ParserMsiLog(string productVersionText, TelemetryData telemetryData, LogBase logger, Func<string, IStreamReaderWrapper> streamReaderProvider)
    {
        LanguageManager languageManager = new();
        languageManager.Init();

        MsiLogData msiLogData = new();
        LanguageData language = null;
        Dictionary<string, MsiActionData> runningActions = new();

        logger.Log($"Parsing installer log '{telemetryData.LogFilePath}' of {productVersionText}");
        using IStreamReaderWrapper reader = streamReaderProvider(telemetryData.LogFilePath);
        while (!reader.EndOfStream)
        {
            string line = reader.ReadLine();
            if (line == null)
            {
                continue;
            }

            language ??= languageManager.LanguageDictionary.Values.FirstOrDefault(data => line.StartsWith(data.ActionStart + " ", StringComparison.Ordinal));

            Match returning = ReturningExitCode.Match(line);
            if (returning.Success)
            {
                msiLogData.ExitCode = int.Parse(returning.Groups[1].Value, CultureInfo.InvariantCulture);
                continue;
            }

            if (language == null)
            {
                continue;
            }

            if (TryReadAction(line, language.ActionStart, language, telemetryData.StartTime, out string action, out DateTime time))
            {
                runningActions[action] = new MsiActionData(action, time);
            }
            else if (TryReadAction(line, language.ActionEnded, language, telemetryData.StartTime, out action, out time)
                     && line.Contains(language.FatalErrorReturnValue, StringComparison.Ordinal))
            {
                DateTime start = runningActions.TryGetValue(action, out MsiActionData started) ? started.StartDateTime : time;
                msiLogData.Errors.Add(new MsiErrorData(action, start, time));
            }
        }

        logger.Log($"Installer log: exit code {msiLogData.ExitCode}, {msiLogData.Errors.Count} failed actions");
        return msiLogData;
    }

    /// <summary>
    /// "marker HH:mm:ss: Name. ..." gives the action Name at that time of the setup's day.
    /// </summary>
    private static bool TryReadAction(string line, string marker, LanguageData language, DateTime setupStart, out string action, out DateTime time)
    {
        action = null;
        time = default;
        if (!line.StartsWith(marker + " ", StringComparison.Ordinal))
        {
            return false;
        }

        string rest = line.Substring(marker.Length + 1);
        string timeFormat = language.TimeFormat ?? DefaultTimeFormat;
        if (rest.Length < timeFormat.Length
            || !DateTime.TryParseExact(rest.Substring(0, timeFormat.Length), timeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime clock))
        {
            return false;
        }

        string name = rest.Substring(timeFormat.Length).Trim();
        int end = name.IndexOf('.');
        action = end < 0 ? name : name.Substring(0, end);
        time = setupStart.Date + clock.TimeOfDay;
        return action.Length > 0;
    }
}
