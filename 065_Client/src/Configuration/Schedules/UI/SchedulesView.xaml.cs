/*
 * Code-behind for the schedules view. On load it hands the main and override tabs to
 * SchedulesViewModel, connects the view to view services and tracks tab selection. Once on load
 * and after each tab change, it queues a refresh that finds the ListViewOrderBehavior on the
 * selected tab's ListView and calls UpdateColumns, so column show and hide follows the visible
 * list. Default column widths live in one static settings object shared by every instance.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Client.Common.UI.UIHelpers.ListViewOrder;
using Client.Configuration.Application.Settings.DialogConfiguration;
using Microsoft.Xaml.Behaviors;
using Telvonex.UI.Mvvm;

namespace Client.Configuration.Schedules.UI;

public partial class SchedulesView : UserControl
{
    public SchedulesView()
    {
        InitializeComponent();
    }

    private void OnLoaded(object sender, RoutedEventArgs e)
    {
        // The cast throws unless DataContext is a SchedulesViewModel, so the view needs that view
        // model before it loads.
        var viewModel = (SchedulesViewModel)DataContext;
        viewModel.MainSchedulesTab = MainSchedulesTab;
        viewModel.OverrideSchedulesTab = OverrideSchedulesTab;
        ViewServiceBehaviors.SetIsConnectedToViewModel(this, true);
        // Removing before adding keeps the handler attached once even when Loaded fires
        // repeatedly.
        SchedulesTabControl.SelectionChanged -= OnSchedulesTabControlSelectionChanged;
        SchedulesTabControl.SelectionChanged += OnSchedulesTabControlSelectionChanged;
        RebindShowHideColumnButtonToSelectedTab();
    }

    private void OnUnloaded(object sender, RoutedEventArgs e)
    {
        SchedulesTabControl.SelectionChanged -= OnSchedulesTabControlSelectionChanged;
    }

    private void OnSchedulesTabControlSelectionChanged(object sender, SelectionChangedEventArgs e)
    {
        // Changes raised while unloaded are skipped; OnLoaded performs the refresh itself.
        if (!IsLoaded)
        {
            return;
        }

        RebindShowHideColumnButtonToSelectedTab();
    }

    private void RebindShowHideColumnButtonToSelectedTab()
    {
        // Deferred to Loaded priority so the newly selected tab's content exists before the
        // behavior is looked up.
        Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(RefreshSelectedTabColumnButton));
    }

    private void RefreshSelectedTabColumnButton()
    {
        // Nothing happens unless the selected content is a ListView, and only its first
        // ListViewOrderBehavior is updated.
        if (SchedulesTabControl?.SelectedContent is not ListView listView)
        {
            return;
        }

        Interaction.GetBehaviors(listView)
            .OfType<ListViewOrderBehavior>()
            .FirstOrDefault()?
            .UpdateColumns();
    }

    public static IDialogSettings Settings { get; } = DialogSettingsFactory.Acquire<SchedulesView>(GetColumnSettings);

    /// <summary>
    /// Registers each schedule list column key with its default width from DefaultColumnWidths.
    /// </summary>
    private static DialogSettings GetColumnSettings()
    {
        var retVal = new DialogSettings();
        retVal.Register("Name", DefaultColumnWidths.ScheduleName);
        retVal.Register("Type", DefaultColumnWidths.ScheduleTimeSlotType);
        retVal.Register("InUse", DefaultColumnWidths.ScheduleInUse);
        retVal.Register("Overrides", DefaultColumnWidths.ScheduleOverrides);
        retVal.Register("UsedBy", DefaultColumnWidths.ScheduleUsedBy);
        return retVal;
    }
}
