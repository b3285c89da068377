using System.Windows.Automation.Peers;
using System.Windows.Controls;

namespace Client.Common.UI.Controls.Info
{
    /// <summary>
    /// A TextBlock that's exposed to automation - required to allow it to get text-to-speech from Windows Narrator
    /// </summary>
    internal class AutomationExposedTextBlock : TextBlock
    {
        protected override AutomationPeer OnCreateAutomationPeer()
        {
            return new AutomationExposedTextBlockAutomationPeer(this);
        }

        private class AutomationExposedTextBlockAutomationPeer : TextBlockAutomationPeer
        {
            public AutomationExposedTextBlockAutomationPeer(TextBlock owner)
            : base(owner)
            {
            }

            /// <summary>
            /// Always returning true keeps this text block in the control view of the automation
            /// tree, so Narrator reaches it.
            /// </summary>
            protected override bool IsControlElementCore()
            {
                return true;
            }
        }
    }
}
