/*
 * Code-behind for the IP assignment result grid. Before loading the XAML, it acquires column
 * settings for this control type, supplying default widths for its five columns. It then watches
 * the grid's columns so that no reordered column can take the first position.
 */
using System;
using System.Windows.Controls;
using Client.Configuration.Application.Settings.DialogConfiguration;
using System.Collections.Specialized;
using System.Windows;

namespace Client.Application.Tasks.Private.TaskResults.AssignIp
{
    /// <summary>
    /// Interaction logic for AssignIpListControl.xaml
    /// </summary>
    public partial class AssignIpListControl : UserControl
    {
        static readonly DependencyProperty SettingsProperty = DependencyProperty.Register("Settings", typeof(IDialogSettings), typeof(AssignIpListControl));

        public AssignIpListControl()
        {
            // Set before InitializeComponent so the settings are already in place when the XAML
            // elements are created.
            Settings = DialogSettingsFactory.Acquire<AssignIpListControl>(GetColumnSettings);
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
            // NewAddress shares the Address default width.
            settings.Register("NewAddress",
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
            // A column dropped at index 0 is moved back after the current notification finishes.
            // Dragging Status to the front gives a Move with NewStartingIndex 0, and Move(0, 1)
            // then pushes it to index 1 while the former first column returns to 0. That second
            // move reports index 1, so it doesn't trigger again.
            if (e.Action == NotifyCollectionChangedAction.Move && e.NewStartingIndex == 0)
                Dispatcher.BeginInvoke(new Action(() => TaskResultGridView.Columns.Move(0, 1)));
        }
    }
}
