namespace Client.Logs;

using Client.Logs.Data;
using Telvonex.UI.Mvvm.ConcurrentCollection;

/// <summary>
/// A concurrent log collection for live logs that can be started and stopped.
/// </summary>
public interface ILiveLogConcurrentObservableCollection : IConcurrentObservableCollection<LogModelBase>
{
    void Start();

    void Stop();
}
