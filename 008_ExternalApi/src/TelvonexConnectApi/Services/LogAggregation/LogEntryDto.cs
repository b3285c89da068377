/*
 * One log line for aggregation: UTC time, log group type, category, message, user, computer,
 * Windows user and whether it has been acknowledged.
 */
using Telvonex.Core.Contracts;

namespace ExternalApi.TelvonexConnectApi.Services.LogAggregation
{
    public class LogEntryDto
    {
        public LogEntryDto(
            string utcTime,
            string logGroupType,
            string category,
            string message,
            string user,
            string computer,
            string windowsUser,
            bool acknowledged)
        {
            // All seven strings are checked for null; an empty string still passes, and
            // Acknowledged, being a bool, needs no check.
            Parameter.RequiresNotNull(utcTime);
            Parameter.RequiresNotNull(logGroupType);
            Parameter.RequiresNotNull(category);
            Parameter.RequiresNotNull(message);
            Parameter.RequiresNotNull(user);
            Parameter.RequiresNotNull(computer);
            Parameter.RequiresNotNull(windowsUser);

            UtcTime = utcTime;
            LogGroupType = logGroupType;
            Category = category;
            Message = message;
            User = user;
            Computer = computer;
            WindowsUser = windowsUser;
            Acknowledged = acknowledged;
        }

        public string UtcTime { get; }
        public string LogGroupType { get; }
        public string Category { get; }
        public string Message { get; }
        public string User { get; }
        public string Computer { get; }
        public string WindowsUser { get; }
        public bool Acknowledged { get; }
    }
}
