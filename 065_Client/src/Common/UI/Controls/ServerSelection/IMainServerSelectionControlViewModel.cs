namespace Client.Common.UI.Controls.ServerSelection
{
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using CA.Core.FeatureToggling;
    using Client.Common.Cache;

    /// <summary>
    /// What callers use of <see cref="MainServerSelectionControlViewModel"/>.
    /// </summary>
    public interface IMainServerSelectionControlViewModel
    {

    }
}
