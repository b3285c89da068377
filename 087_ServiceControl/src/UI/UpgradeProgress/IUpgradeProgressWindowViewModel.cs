/*
 * Exposes a window's upgrade progress entries as a concurrent observable collection, along with a
 * read-only loaded flag.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;

namespace ServiceControl.UI.UpgradeProgress
{
    public interface IUpgradeProgressWindowViewModel : IWindowViewModelBase
    {
        ConcurrentObservableCollection<IUpgradeProgressItemViewModel> ProgressItems { get; }

        bool IsLoaded { get; }
    }
}
