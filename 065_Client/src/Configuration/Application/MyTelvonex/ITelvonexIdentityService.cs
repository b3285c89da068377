namespace Client.Configuration.Application.MyTelvonex
{
    using System.Threading.Tasks;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Edits the MyTelvonex account a server uses, through the account dialog.
    /// </summary>
    internal interface ITelvonexIdentityService
    {
        /// <summary>
        /// False when the dialog is closed or a field is left blank; nothing is stored then.
        /// </summary>
        Task<bool> EditAsync(IViewModelBase owner, ServerId serverId);
    }
}
