/*
 * Code-behind for the installation verifier dialog. It exposes one static settings object,
 * obtained from DialogSettingsFactory for this dialog type, with CreateDialogSettings passed as
 * the builder for its columns.
 */
using Client.Common.RenderWindow;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Windows;

namespace Client.Application.InstallationVerifier
{
    public partial class InstallationVerifierDialog
    {
        private static readonly DependencyProperty SettingsProperty = DependencyProperty.Register(nameof(Settings), typeof(IDialogSettings),
            typeof(InstallationVerifierDialog));

        /// <summary>
        /// Static initializer, so Acquire is called once when the type is first used and every
        /// dialog instance shares the result.
        /// </summary>
        public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<InstallationVerifierDialog>(CreateDialogSettings);

        public InstallationVerifierDialog()
        {
            InitializeComponent();
        }

        private static DialogSettings CreateDialogSettings()
        {
            var result = new DialogSettings();
            // Registers three columns, Status, Step and Progress, each with its default width from
            // DefaultColumnWidths and the flag set to true.
            result.Register("Status", DefaultColumnWidths.InstallationStatus, true);
            result.Register("Step", DefaultColumnWidths.InstallationStep, true);
            result.Register("Progress", DefaultColumnWidths.InstallationProgress, true);
            return result;
        }
    }
}
