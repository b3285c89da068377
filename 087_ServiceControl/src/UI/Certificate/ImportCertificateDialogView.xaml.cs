namespace ServiceControl.UI.Certificate
{
    using System.Windows;
    using Telvonex.UI.Mvvm;

    public partial class ImportCertificateDialogView : Window
    {
        /// <summary>
        /// Code-behind only loads the XAML and hands the view model what a view gives it: the passwords typed
        /// and the way to close this dialog with a result.
        /// </summary>
        public ImportCertificateDialogView()
        {
            InitializeComponent();
        }

        private IImportCertificateDialogViewModel ViewModel => DataContext as IImportCertificateDialogViewModel;

        /// <summary>
        /// The view model closes the dialog with true once an import has run.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            if (DataContext is WindowViewModelBase viewModel)
            {
                viewModel.DialogResultCommand = new RelayCommand(result => DialogResult = (bool)result);
            }
        }

        /// <summary>
        /// Switching between the two forms clears the view model's paths and passwords, so the boxes are emptied too.
        /// </summary>
        private void OnModeChecked(object sender, RoutedEventArgs e)
        {
            KeyPasswordBox?.Clear();
            ContainerPasswordBox?.Clear();
        }

        private void OnKeyPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.PasswordKey = KeyPasswordBox.Password;
            }
        }

        private void OnContainerPasswordChanged(object sender, RoutedEventArgs e)
        {
            if (ViewModel != null)
            {
                ViewModel.PasswordContainer = ContainerPasswordBox.Password;
            }
        }
    }
}
