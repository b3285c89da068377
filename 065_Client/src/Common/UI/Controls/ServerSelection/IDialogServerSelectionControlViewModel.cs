namespace Client.Common.UI.Controls.ServerSelection
{
    using Telvonex.ClientCommunication.Servers;
    using Client.Common.Cache;

    /// <summary>
    /// What callers use of <see cref="DialogServerSelectionControlViewModel"/>.
    /// </summary>
    public interface IDialogServerSelectionControlViewModel : IServerSelectionControlViewModel
    {

    }
}
