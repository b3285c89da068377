
/*
 * Bindable key and text value of one log entry, stored through the Notifier base's Get and Set.
 */
using Telvonex.UI.Mvvm;

using WindowsClientApi.Common.LogHandling.Dtos;



namespace Client.Logs.Private

{

  public class LogKeyValueViewModel : Notifier, ILogKeyValue

  {

    public LogKey Key { get => Get<LogKey>(); set => Set(value); }



    public string StringValue { get => Get<string>(); set => Set(value); }

  }

}
