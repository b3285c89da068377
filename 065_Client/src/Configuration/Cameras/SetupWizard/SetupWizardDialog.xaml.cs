/*
 * Window that hosts the setup wizard. Its closing handler stops the window from closing while the
 * current wizard page reports that it cannot be cancelled, and lets it close in every other case,
 * including when the DataContext is not the wizard view model.
 */
using System.Windows;
using JetBrains.Annotations;

namespace Client.Configuration.Cameras.SetupWizard
{
    /// <summary>
    /// Setup Wizard to install cameras.
    /// </summary>
    public partial class SetupWizardDialog : Window
    {
        public SetupWizardDialog()
        {
            InitializeComponent();
        }

        private void WizardClosing(object sender, System.ComponentModel.CancelEventArgs e)
        {
            var dialogViewModel = DataContext as ISetupWizardDialogViewModel;
            if (dialogViewModel != null && dialogViewModel.WizardControlViewModel.CurrentWizardPage.CanCancelWizard == false)
            {
                e.Cancel = true;
            }
        }
    }
}
