using System.ComponentModel;
using System.Xml.Linq;

namespace Client.Common.Settings
{
    /// <summary>
    /// One group of settings, kept as one element (its XmlRoot name) of the file its Key names.
    /// </summary>
    public interface ISettings : INotifyPropertyChanged
    {
        SettingsKey Key { get; }

        /// <summary>
        /// Version of the element layout; a stored element of a lower version is upgraded first.
        /// </summary>
        int Version { get; }

        string ElementName { get; }

        bool IsLoading { get; }

        bool HasBeenLoaded { get; }

        /// <summary>
        /// Takes the values of the stored element; a null element gives the defaults.
        /// </summary>
        void Load(XElement element);

        XElement Save();

        void LoadDefault();

        void LoadCompleted();

        void SaveStarting();
    }
}
