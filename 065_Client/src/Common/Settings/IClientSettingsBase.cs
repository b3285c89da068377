using System.ComponentModel;

namespace Client.Common.Settings
{
    /// <summary>
    /// Settings kept in the client's settings file.
    /// </summary>
    public interface IClientSettingsBase : INotifyPropertyChanged
    {
    }
}
