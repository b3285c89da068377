using System.Windows.Controls;

namespace Client.Common.UI.Wizard
{
    /// <summary>
    /// The generic wizard view: the current page and the Back, Next/Finish and Cancel buttons of its view model.
    /// </summary>
    public partial class WizardControl : UserControl
    {
        public WizardControl()
        {
            InitializeComponent();
        }
    }
}
