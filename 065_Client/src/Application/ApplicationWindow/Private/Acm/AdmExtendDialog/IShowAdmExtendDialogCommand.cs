namespace Client.Application.ApplicationWindow.Private.Acm.AdmExtendDialog
{
    using System;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    /// <summary>
    /// What callers use of <see cref="ShowAdmExtendDialogCommand"/>.
    /// </summary>
    internal interface IShowAdmExtendDialogCommand : System.Windows.Input.ICommand
    {

    }
}
