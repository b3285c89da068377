/*
 * Code-behind for a settings control that, once loaded, hands its recording-setting and schedule
 * child controls to the view model in its DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace Client.Configuration.Rules
{
    public partial class ContinuousSettingsControl : UserControl
    {
        public ContinuousSettingsControl()
        {
            InitializeComponent();
        }

        private void ContinousRecordingSettingsControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The cast throws unless DataContext is a ContinuousSettingsViewModel.
            var vm = (ContinuousSettingsViewModel)this.DataContext;
            vm.SelectRecordingSettingControl = this.SelectRecordingSettingControl;
            vm.ScheduleControl = this.ScheduleControl;
        }
    }
}
