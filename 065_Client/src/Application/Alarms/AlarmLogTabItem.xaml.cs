/*
 * Code-behind for the alarms tab: it wires the alarm log and the notification counter to view
 * models and reports a help identifier.
 */
using System.Windows.Controls;
using Telvonex.UI;
using Telvonex.ClientCommunication.Prism;
using Client.Application.Alarms.Private.UI;

namespace Client.Application.Alarms
{
    public partial class AlarmLogTabItem : TabItem, IHelpSource
    {
        public AlarmLogTabItem()
        {
            InitializeComponent();

            // Each view model is resolved from the service locator when the tab is constructed.
            alarmLogControl.DataContext = ServiceLocator.Get<IAlarmLogControlViewModel>();
            notificationCounterControl.DataContext = ServiceLocator.Get<INotificationCounterControlViewModel>();
        }

        public string HelpIdentifier => "AlarmsAndTasks";
    }
}
