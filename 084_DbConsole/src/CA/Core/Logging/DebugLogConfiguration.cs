/*
 * Wraps a log4net configuration and points every override at the single appender named
 * DetailedFileAppender, passing the values through as strings. DebugLogging applies these
 * overrides before calling Activate.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Log4NetLogger;

namespace CA.Core.Logging;

internal class DebugLogConfiguration : IDebugLogConfiguration {
    private readonly Log4NetConfiguration log4NetConfiguration;
    private const string AppenderName = "DetailedFileAppender";

    public DebugLogConfiguration(Log4NetConfiguration log4NetConfiguration) {
        this.log4NetConfiguration = log4NetConfiguration;
    }

    public void UpdateMaximumFileSize(string newMaximumFileSize) {
        log4NetConfiguration.OverrideMaximumFileSizeForAppender(AppenderName, newMaximumFileSize);
    }

    public void UpdateThreshold(string newThreshold) {
        log4NetConfiguration.OverrideThresholdForAppender(AppenderName, newThreshold);
    }

    public void UpdateMaximumHistoryFileAmount(string newMaximumHistoryFileAmount) {
        log4NetConfiguration.OverrideMaximumHistoryFileAmountForAppender(AppenderName, newMaximumHistoryFileAmount);
    }

    public void Activate() {
        log4NetConfiguration.Activate();
    }

    /// <summary>
    /// File and embedded-resource sources count as custom, and the console source does not. Any
    /// other source type raises an assertion failure, so a new source type needs its own case here.
    /// </summary>
    public bool IsUsingCustomFile() {
        switch (log4NetConfiguration.SourceType) {
            case Log4NetConfigurationSourceType.File:
            case Log4NetConfigurationSourceType.EmbeddedResource:
                return true;
            case Log4NetConfigurationSourceType.Console:
                return false;
            default:
                throw Asserter.FailException("Unsupported configuration source " + log4NetConfiguration.SourceType);
        }
    }
}
