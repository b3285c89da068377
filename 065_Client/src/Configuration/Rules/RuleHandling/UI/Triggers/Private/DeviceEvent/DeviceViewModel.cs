/*
 * Selectable list entry for one device, holding its non-null display name, a ComparableName built
 * from that name for sorting, and its numeric device id.
 */
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.UI.Controls.NaturalSorting;

namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.DeviceEvent;

public class DeviceViewModel : SelectableItemViewModelBase
{
    public DeviceViewModel(string name, int deviceId)
    {
        Parameter.RequiresNotNull(name);
        SortableName = new ComparableName(name);
        Name = name;
        DeviceId = deviceId;
    }
    public string Name { get; }
    public ComparableName SortableName { get; }
    internal int DeviceId { get; }
}
