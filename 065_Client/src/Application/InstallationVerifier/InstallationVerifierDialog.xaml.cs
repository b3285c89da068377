using Client.Common.RenderWindow;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows;
using Telvonex.UI.Mvvm;

namespace Client.Application.InstallationVerifier
{
    public partial class InstallationVerifierDialog
    {
        private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(nameof(Settings), typeof(IDialogSettings),
            typeof(InstallationVerifierDialog));

        /// <summary>
        /// Static, so every dialog instance shares one settings object, acquired for this dialog
        /// type with CreateDialogSettings as its factory.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<InstallationVerifierDialog>(CreateDialogSettings);

        public InstallationVerifierDialog()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Close ends the dialog through the view model's DialogResultCommand, set here because WPF only accepts
        /// DialogResult once the window is shown as a dialog.
        /// </summary>
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            ((WindowViewModelBase)DataContext).DialogResultCommand = new RelayCommand(result => DialogResult = (bool)result);
        }

        private static DialogSettings CreateDialogSettings()
        {
            // One entry per grid column, each starting from its default width.
            var result = new DialogSettings();
            result.Register("Status", DefaultColumnWidths.InstallationStatus, true);
            result.Register("Step", DefaultColumnWidths.InstallationStep, true);
            result.Register("Progress", DefaultColumnWidths.InstallationProgress, true);
            return result;
        }
    }
}
