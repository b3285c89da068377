/*
 * Maps client-side AddLogObject entries to AddLogObjectDto for the log-handling API, one DTO per
 * entry with every property carried over; TimeStamp goes to Timestamp, and Args is assigned as the
 * same list reference.
 */
using System.Collections.Generic;
using System.Linq;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Common.AuditLogging.Private
{
    internal class Convert
    {
        internal static IList<AddLogObjectDto> ToDto(IList<Client.Common.AuditLogging.AddLogObject> logObjects)
        {
            // Output keeps input order and count; an empty list gives an empty list.
            return logObjects.Select(ToDto).ToList();
        }

        private static WindowsClientApi.Common.LogHandling.Dtos.AddLogObjectDto ToDto(Client.Common.AuditLogging.AddLogObject logObject)
        {
            return new WindowsClientApi.Common.LogHandling.Dtos.AddLogObjectDto
                {
                    Timestamp = logObject.TimeStamp,
                    LoggedObjectId = logObject.LoggedObjectId,
                    LogType = logObject.LogType,
                    DetailedLogType = logObject.DetailedLogType,
                    LogCategoryType = logObject.LogCategoryType,
                    Args = logObject.Args,
                };
        }
    }
}
