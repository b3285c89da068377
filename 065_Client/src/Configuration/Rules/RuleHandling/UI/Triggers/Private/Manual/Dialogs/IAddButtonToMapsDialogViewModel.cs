/*
 * Dialog view model that pairs a Button with maps, holding a concurrent Maps collection and a
 * separately settable BoundMaps sequence.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Dialogs;

using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Telvonex.UI.Mvvm;

public interface IAddButtonToMapsDialogViewModel : IDialogViewModelBase
{
    IEnumerable<BindableMapViewModel> BoundMaps { get; set; }
    IConcurrentObservableCollection<BindableMapViewModel> Maps { get; }
    Button Button { get; set; }
}
