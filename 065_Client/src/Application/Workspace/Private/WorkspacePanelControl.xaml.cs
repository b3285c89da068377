/*
 * Code-behind for an Expander panel that hands its alarm log tab, defined in XAML, to other code
 * through a read-only property.
 */
using Client.Application.Alarms;
using System.Windows.Controls;

namespace Client.Application.Workspace.Private
{
    public partial class WorkspacePanelControl : Expander
    {
        public WorkspacePanelControl()
        {
            InitializeComponent();
        }

        public AlarmLogTabItem AlarmLogTabItem
        {
            get { return this.alarmLogTabItem; }
        }
    }
}
