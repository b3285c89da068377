/*
 * Supplies the decoders tab of the user permission page: a fixed title, telemetry name, automation
 * id and display order 6. It also holds a list of decoder privilege view models built from the
 * CompositePrivilegesDto, plus a collection of selected decoders that those view models can reach.
 */
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Configuration.Server.UserPermission.ConfigurationPage.ResourceViewModels;
using Client.Properties;
using System.Collections.ObjectModel;
using System.Linq;
using WindowsClientApi.Common.UserHandling;

namespace Client.Configuration.Server.UserPermission.ConfigurationPage.Tabs;

internal class UserPermissionDecodersTabViewModel : StaticUserPermissionTabViewModelBase
{
    public override string Title => Resources.Decoders;

    public override string TelemetryName => Common.Telemetering.UserInteractionTelemetryResources.Decoders;

    public override string AutomationId => "decoders";

    public override int DisplayOrder => 6;

    public ConcurrentObservableCollection<DecoderResourceViewModel> DecoderPrivileges { get; }

    public ObservableCollection<DecoderResourceViewModel> SelectedDecoders
    {
        get => Get<ObservableCollection<DecoderResourceViewModel>>();
        private set => Set(value);
    }

    public UserPermissionDecodersTabViewModel()
    {
        DecoderPrivileges = new ConcurrentObservableCollection<DecoderResourceViewModel>();
        SelectedDecoders = new ObservableCollection<DecoderResourceViewModel>();
    }

    public override void LoadPrivileges(CompositePrivilegesDto identityPrivileges, RoleTypeDto role)
    {
        var privileges = identityPrivileges.DecoderPrivileges
            .Select(privilege => new DecoderResourceViewModel(privilege, () => SelectedDecoders))
            .ToList();

        // Appends to existing items, so a second load without ClearPrivileges in between leaves
        // both sets in the list.
        DecoderPrivileges.AddRange(privileges);
    }

    public override void ClearPrivileges()
    {
        // Only the privilege list is emptied; SelectedDecoders keeps its items.
        DecoderPrivileges.Clear();
    }
}
