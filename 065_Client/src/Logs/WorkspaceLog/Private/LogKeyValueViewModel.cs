/*
 * Bindable key/value pair for a log entry; both ILogKeyValue members are stored and read through
 * the Notifier base's Get and Set.
 */
namespace Client.Logs.WorkspaceLog.Private
{
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Common.LogHandling.Dtos;

    public class LogKeyValueViewModel : Notifier, ILogKeyValue
    {
        public LogKey Key
        {
            get { return Get<LogKey>(); }
            set { Set(value); }
        }

        public string StringValue
        {
            get { return Get<string>(); }
            set { Set(value); }
        }
    }
}
