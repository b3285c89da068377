namespace LogTranslation
{
    using System.Collections.Generic;

    using WindowsClientApi.Common.AlarmHandling;
    using WindowsClientApi.Common.LogHandling.Dtos;

    /// <summary>
    /// Translation helper to translate keys connected to alarm types.
    /// </summary>
    public interface IAlarmTranslator
    {
        /// <summary>
        /// Gets the alarm texts.
        /// </summary>
        /// <param name="alarmType">Log alarm type</param>
        /// <param name="title"> Alarm title.</param>
        /// <param name="keys">Keys and values.</param>
        /// <returns>Alarm title string.</returns>
        string ToCategory(AlarmType alarmType, string title, IDictionary<LogKey, string> keys);

        /// <summary>
        /// Gets the alarm texts.
        /// </summary>
        /// <param name="alarmType">Log alarm type</param>
        /// <param name="message">Alarm message.</param>
        /// <param name="keys">Keys and values.</param>
        /// <returns>Alarm message string.</returns>
        string ToDescription(AlarmType alarmType, string message, IDictionary<LogKey, string> keys);
    }
}
