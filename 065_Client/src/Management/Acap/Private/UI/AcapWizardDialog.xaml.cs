using System.Windows;
using Telvonex.Core.Contracts;
using Client.Common.RenderWindow;

namespace Client.Management.Acap.Private.UI
{
    /// <summary>
    /// Interaction logic for AcapWizardDialog.xaml.
    /// </summary>
    public partial class AcapWizardDialog : ChromeWindow
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="AcapWizardDialog"/> class.
        /// </summary>
        public AcapWizardDialog()
        {
            // Loads the XAML layout only; this code-behind adds no wizard logic of its own.
            InitializeComponent();
        }
    }
}
