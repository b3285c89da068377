/*
 * Contract for the developer settings view model, loaded from WebServiceSettings through
 * PopulateValues: an editable developer API port, a read-only RTSP port, and switches for metadata
 * exchange, SSL and the API.
 */
using System.ComponentModel;
using Admin.Data;
using Telvonex.UI.Mvvm;

namespace Admin.UI
{
    public interface IDeveloperControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        #region Public properties

        string DeveloperApiPort { get; set; }

        string RtspPort { get; }

        bool IsMetadataExchangeEnabled { get; set; }

        bool IsSslEnabled { get; set; }

        bool IsDeveloperApiEnabled { get; set; }

        bool IsModificationsAllowed { get; set; }

        #endregion

        void PopulateValues(WebServiceSettings webServiceSettings);
    }
}
