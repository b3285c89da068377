/*
 * Tab view model contract adding a read-write IsChanging flag.
 */
using Client.Tabs;

namespace Client.Views.Add.Sequence;

public interface IAddSequenceTabViewModel : ITabViewModel
{
    bool IsChanging { get; set; }
}
