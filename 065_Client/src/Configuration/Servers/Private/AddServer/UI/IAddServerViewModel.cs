namespace Client.Configuration.Servers.Private.AddServer.UI
{
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// Interface for AddServerViewModel
    /// </summary>
    internal interface IAddServerViewModel : IDialogViewModelBase
    {
        /// <summary>
        /// Gets or sets the entered server address
        /// </summary>
        string ServerAddressText { get; set; }
    }
}
