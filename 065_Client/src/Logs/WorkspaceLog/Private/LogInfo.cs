/*
 * Read-only record of one log entry, built by Converter from a LogDO. It holds the local
 * timestamp, category, description, user name, computer name and Windows user. All of these are
 * set once in the constructor.
 */
using System;

namespace Client.Logs.WorkspaceLog.Private
{
    public class LogInfo
    {
        public LogInfo(DateTime localTimestamp, string category, string description, string userName,
            string computerName, string windowsUser)
        {
            LocalTimestamp = localTimestamp;
            Category = category;
            Description = description;
            UserName = userName;
            ComputerName = computerName;
            WindowsUser = windowsUser;
        }

        public DateTime LocalTimestamp { get; private set; }

        public string Category { get; private set; }

        public string Description { get; private set; }

        public string UserName { get; private set; }

        public string ComputerName { get; private set; }

        public string WindowsUser { get; private set; }
    }
}
