namespace Client.Configuration.GeneralTab.LicenseHandling.UI
{
    using System;

    using Telvonex.UI.Mvvm;

    /// <summary> View model of the <see cref="ManageLicenseDialog"/>, made for a server's licence status. </summary>
    public interface IManageLicenseDialogViewModel : IDialogViewModelBase, IDisposable
    {
    }
}
