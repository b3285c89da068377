/*
 * Dialog view model contract for binding a button to maps, keeping the maps already bound apart
 * from the full map list.
 */
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    public interface IAddButtonToMapsDialogViewModel : IDialogViewModelBase, INotifyPropertyChanged
    {
        IEnumerable<BindableMapViewModel> BoundMaps { get; set; }
        /// <summary>
        /// Observable, so bound views track maps being added or removed.
        /// </summary>
        ObservableCollection<BindableMapViewModel> Maps { get; set; }
        Button Button { get; set; }
    }
}
