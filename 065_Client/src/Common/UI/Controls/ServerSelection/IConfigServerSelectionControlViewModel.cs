namespace Client.Common.UI.Controls.ServerSelection
{
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Client.Application.Workspace;
    using Client.Common.Cache;
    using Client.Common.UI.Controls.ServerSelection.Private;
    using CA.Core.FeatureToggling;

    /// <summary>
    /// What callers use of <see cref="ConfigServerSelectionControlViewModel"/>.
    /// </summary>
    public interface IConfigServerSelectionControlViewModel : ISimpleServerSelectionControlViewModel
    {
    }
}
