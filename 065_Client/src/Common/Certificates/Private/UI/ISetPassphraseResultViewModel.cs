namespace Client.Common.Certificates.Private.UI
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;
    using WindowsClientApi.Services.Certificates;

    /// <summary>
    /// What callers use of <see cref="SetPassphraseResultViewModel"/>.
    /// </summary>
    public interface ISetPassphraseResultViewModel : IDialogViewModelBase
    {
        ObservableCollection<SetPassphraseResultRowViewModel> Results { get; }
    }
}
