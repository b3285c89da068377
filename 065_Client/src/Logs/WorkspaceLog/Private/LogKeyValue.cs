/*
 * Pairs a log key with its value as text, holding both through the Notifier base class's generic
 * Get and Set accessors.
 */
using Telvonex.UI.Mvvm;
using WindowsClientApi.Common.LogHandling.Dtos;

namespace Client.Logs.WorkspaceLog.Private
{
    public class LogKeyValue : Notifier
    {
        public LogKey Key
        {
            get { return Get<LogKey>();  }
            set { Set(value);  }
        }

        public string StringValue
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
    }
}
