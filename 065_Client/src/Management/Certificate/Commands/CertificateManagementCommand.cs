/*
 * Command that opens the certificate management dialog. On each Execute it gets a view model from
 * the injected provider and shows the dialog modally through the view service, with the given
 * owner.
 */
namespace Client.Management.Certificate.Commands
{
    using System;
    using System.Windows.Input;
    using Client.Management.Certificate.Management;
    using Telvonex.UI.Mvvm;

    public class CertificateManagementCommand : ICertificateManagementCommand, ICommand
    {
        private readonly IViewService viewService;
        private readonly IViewModelBase owner;
        private readonly Func<CertificateManagementDialogViewModel> viewModelProvider;

        public CertificateManagementCommand(IViewService viewService, IViewModelBase owner, Func<CertificateManagementDialogViewModel> viewModelProvider)
        {
            this.viewService = viewService;
            this.owner = owner;
            this.viewModelProvider = viewModelProvider;
        }

        /// <summary>
        /// Not raised here, because CanExecute is always true.
        /// </summary>
        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter)
        {
            // A view model is requested on every execution, so each opening of the dialog can
            // receive fresh state.
            var viewModel = this.viewModelProvider();
            this.viewService.ShowDialog<CertificateManagementDialog>(this.owner, viewModel);
        }
    }
}
