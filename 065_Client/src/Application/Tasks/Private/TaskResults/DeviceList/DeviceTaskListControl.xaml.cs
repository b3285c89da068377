/*
 * Code-behind for the device task result grid. Before loading the XAML, it acquires column
 * settings for this control type with default widths for four columns, and it keeps reordered
 * columns out of the first position.
 */
using System;
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Collections.Specialized;
using System.Windows;

namespace Client.Application.Tasks.Private.TaskResults.DeviceList
{
    /// <summary>
    /// Interaction logic for DeviceTaskListControl.xaml
    /// </summary>
    public partial class DeviceTaskListControl : UserControl
    {
        static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(DeviceTaskListControl));

        public DeviceTaskListControl()
        {
            // Set before InitializeComponent so the settings exist when the XAML elements are
            // created.
            Settings = DialogSettingsFactory.Acquire<DeviceTaskListControl>(GetColumnSettings);
            InitializeComponent();
            TaskResultGridView.Columns.CollectionChanged += TaskResultGridView_CollectionChanged;
        }

        IDialogSettings Settings
        {
            get
            {
                return (IDialogSettings)GetValue(SettingsProperty);
            }
            set
            {
                SetValue(SettingsProperty, value);
            }
        }

        static DialogSettings GetColumnSettings()
        {
            var settings = new DialogSettings();
            settings.Register("Address",
                              DefaultColumnWidths.TaskResultAddress, true);
            settings.Register("MacAddress",
                              DefaultColumnWidths.TaskResultMacAddress, true);
            settings.Register("Description",
                              DefaultColumnWidths.TaskResultDescription, true);
            settings.Register("Status",
                              DefaultColumnWidths.TaskResultStatus, true);
            return settings;
        }

        void TaskResultGridView_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // Deferred through the dispatcher so the move runs after this notification, not inside
            // it. Move(0, 1) sends the column just dropped at index 0 to index 1 and restores the
            // previous first column, and its own notification reports index 1, so it won't repeat.
            if (e.Action == NotifyCollectionChangedAction.Move && e.NewStartingIndex == 0)
                Dispatcher.BeginInvoke(new Action(() => TaskResultGridView.Columns.Move(0, 1)));
        }
    }
}
