/*
 * Code-behind that gives the view's recording-setting and schedule controls to its
 * MotionSettingsViewModel once loaded, and forwards change events from child controls to
 * EnableMotionRecording.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Client.Configuration.Cameras.Record.Data;


namespace Client.Configuration.Rules
{
    public partial class MotionSettingsControl
    {

        #region Constructor / Destructor

        public MotionSettingsControl()
        {
            InitializeComponent();
        }

        #endregion

        private void MotionSettingsControl_OnLoaded(object sender, RoutedEventArgs e)
        {
            // The DataContext must be a MotionSettingsViewModel here; the cast throws for any
            // other type.
            var vm = (MotionSettingsViewModel)DataContext;
            vm.SelectRecordingSettingControl = SelectRecordingSettingControl;
            vm.ScheduleControl = ScheduleControl;
        }

        private void OnPropertyChanged(object sender, EventArgs e)
        {
            // A null DataContext casts to null, so the call is skipped rather than failing.
            var vm = (MotionSettingsViewModel)DataContext;
            vm?.EnableMotionRecording();
        }

        private void OnRoutedPropertyChanged(object sender, RoutedEventArgs e)
        {
            var vm = (MotionSettingsViewModel)DataContext;
            vm?.EnableMotionRecording();
        }
    }
}
