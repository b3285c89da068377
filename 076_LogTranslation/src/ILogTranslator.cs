namespace LogTranslation
{
    using System.Collections.Generic;

    using WindowsClientApi.Common.AlarmHandling;
    using WindowsClientApi.Common.Jobs;
    using WindowsClientApi.Common.LogHandling.Dtos;
    using WindowsClientApi.Services.RuleHandling.Triggers;

    /// <summary>
    /// Translate Audit logs.
    /// </summary>
    public interface ILogTranslator
    {
        /// <summary>
        /// Returns the logtext of an event log item
        /// </summary>
        /// <param name="keys">Item KeyValues</param>
        /// <param name="detailedLogType">The log type.</param>
        /// <returns>A text if it could be found, else null</returns>
        string ToDescription(IDictionary<LogKey, string> keys, DetailedLogType detailedLogType);

        /// <summary>
        /// Returns the actual translation
        /// </summary>
        /// <param name="f">The string to be translated. Must be logtext.</param>
        /// <returns>The <see cref="AlarmType"/> if it could be found, else null and an empty translation</returns>
        IReadOnlyCollection<AlarmType> FindAlarmTypes(string f);

        /// <summary>
        /// Returns the actual translation
        /// </summary>
        /// <param name="f">The string to be translated. Must be logtext.</param>
        /// <returns>The <see cref="SystemEventTrigger"/> if it could be found, else null and an empty translation</returns>
        IReadOnlyCollection<SystemEventTrigger> FindSystemEventTriggers(string f);

        /// <summary>
        /// Returns the actual translation
        /// </summary>
        /// <param name="f">The string to be translated. Must be logtext.</param>
        /// <returns>The <see cref="DetailedLogType"/> if it could be found, else null and an empty translation</returns>
        IReadOnlyCollection<DetailedLogType> FindDetailedLogTypes(string f);

        /// <summary>
        /// Returns the actual translation
        /// </summary>
        /// <param name="f">The string to be translated. Must be logtext.</param>
        /// <returns>The <see cref="LogCategoryType"/> if it could be found, else null and an empty translation</returns>
        IReadOnlyCollection<LogCategoryType> FindCategory(string f);

        /// <summary>
        /// Finds the <see cref="JobType"/> from the string in view style (e.g. LogicalJob.Waiting.Text).
        /// </summary>
        /// <param name="f">The <see cref="JobType"/> in view style.</param>
        /// <returns>The <see cref="JobType"/> if it could be found, else null and an empty translation</returns>
        IReadOnlyCollection<JobType> FindJobTypes(string f);

        /// <summary>
        /// Gets the string format of the specified enum.
        /// </summary>
        /// <param name="category">The enum to convert.</param>
        /// <returns>The logtext connected to the log category type.</returns>
        string ToCategory(LogCategoryType category);
    }
}
