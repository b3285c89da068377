/*
 * Read-only record of one alarm, built by Converter from an AlarmDO. Its local timestamp, UI title
 * and description are fixed by the constructor.
 */
using System;

namespace Client.Logs.WorkspaceLog.Private
{
    public class AlarmInfo
    {
        public AlarmInfo(DateTime localTimestamp, string uiTitle, string description)
        {
            LocalTimestamp = localTimestamp;
            UITitle = uiTitle;
            Description = description;
        }

        public DateTime LocalTimestamp { get; private set; }

        public string UITitle { get; private set; }

        public string Description { get; private set; }
    }
}
