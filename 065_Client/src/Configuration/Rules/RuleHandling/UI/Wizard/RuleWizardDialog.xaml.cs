using System.Collections.Generic;
using Client.Common.RenderWindow;
using Client.Configuration.Rules.RuleHandling.Data;
using Telvonex.ClientCommunication.Servers;
using WindowsClientApi.Services.RuleHandling;

namespace Client.Configuration.Rules.RuleHandling.UI.Wizard
{
    /// <summary>
    /// The older rule wizard: edits a copy of a rule of the server; the caller reads Rule back after OK.
    /// </summary>
    public partial class RuleWizardDialog : ChromeWindow
    {
        public RuleWizardDialog()
        {
            InitializeComponent();
        }

        public RuleDO Rule { get; set; }

        public IEnumerable<CameraTriggerCapabilitiesDto> CameraTriggerCapabilities { get; set; }

        public ServerId ServerId { get; set; }
    }
}
