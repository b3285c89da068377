/*
 * Adds a copy and paste context menu to a grid of day schedules, so that the timeslots selected in
 * one day can be pasted into another. When the menu opens, the day under the pointer is found and
 * stored in targetItem, and the two menu items are rebuilt. Copy keeps a list of that day's
 * selected timeslots in timeslotsToPaste. Paste passes that list and the day under the pointer at
 * paste time to EditScheduleViewModel.PasteTimeslots. The copied list belongs to this behavior
 * instance, so it stays available across later menu openings and DataContext changes.
 */
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Telvonex.UI.Telemetry;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Properties;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ContextMenu = System.Windows.Controls.ContextMenu;

namespace Client.Configuration.Scheduling
{
    public class DayScheduleContextMenuBehavior : BehaviorBase<Grid>
    {
        private readonly ICommand copyScheduleCommand;
        private readonly ICommand pasteScheduleCommand;

        private DayScheduleViewModel targetItem;
        private IEnumerable<TimeslotModel> timeslotsToPaste;

        public DayScheduleContextMenuBehavior()
        {
            copyScheduleCommand = new RelayCommand(CopySchedule);
            // Paste is disabled until the first copy. An empty copied list still counts, so
            // copying a day with nothing selected enables Paste.
            pasteScheduleCommand = new RelayCommand(PasteSchedule, () => timeslotsToPaste != null);
        }

        protected override void Initialize()
        {
            base.Initialize();
            // A menu is created only when none is set. Items already in the menu are still removed
            // by UpdateContextMenuItems below, so the menu ends up with only Copy and Paste.
            if (AssociatedObject.ContextMenu == null)
            {
                AssociatedObject.ContextMenu = new ContextMenu();
                UserInteractionTelemetry.SetTelemetryName(AssociatedObject.ContextMenu, "Day schedule");
            }

            AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
            AssociatedObject.DataContextChanged += OnDataContextChanged;

            // DataContextChanged reports only later changes, so the items for the current
            // DataContext are built here.
            UpdateContextMenuItems(AssociatedObject.DataContext as EditScheduleViewModel);
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();
            AssociatedObject.ContextMenuOpening -= OnContextMenuOpening;
            AssociatedObject.DataContextChanged -= OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            UpdateContextMenuItems(e.NewValue as EditScheduleViewModel);
        }

        /// <summary>
        /// Clears the menu and adds new Copy and Paste items only when the grid's context is an
        /// EditScheduleViewModel. A null or different context leaves the menu empty.
        /// </summary>
        private void UpdateContextMenuItems(EditScheduleViewModel editScheduleViewModel)
        {
            if (AssociatedObject?.ContextMenu == null)
            {
                return;
            }

            AssociatedObject?.ContextMenu.Items.Clear();

            if (editScheduleViewModel == null)
            {
                return;
            }

            var copyMenuItem = new MenuItem { Header = Resources.DayScheduleContextMenu_Copy_day_schedule, Command = copyScheduleCommand };
            UserInteractionTelemetry.SetTelemetryName(copyMenuItem, "Copy");

            var pasteMenuItem = new MenuItem { Header = Resources.DayScheduleContext_Paste_day_schedule, Command = pasteScheduleCommand };
            UserInteractionTelemetry.SetTelemetryName(pasteMenuItem, "Paste");

            AssociatedObject.ContextMenu.Items.Add(copyMenuItem);
            AssociatedObject.ContextMenu.Items.Add(pasteMenuItem);
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var scheduleViewModel = AssociatedObject?.DataContext as EditScheduleViewModel;
            var targetUI = e.OriginalSource as FrameworkElement;
            if (AssociatedObject?.ContextMenu == null)
                return;

            // Clearing first means that when no day is under the pointer, the menu holds no items.
            AssociatedObject.ContextMenu.Items.Clear();
            if (scheduleViewModel == null || targetUI == null)
                return;

            // The element under the pointer is often a child of the day view, such as a timeslot
            // cell, so the search falls back to FindDataContextParent when its own DataContext is
            // not a day.
            targetItem = targetUI.DataContext as DayScheduleViewModel ?? targetUI.FindDataContextParent<DayScheduleViewModel>();

            if (targetItem == null)
            {
                return;
            }

            UpdateContextMenuItems(scheduleViewModel);
        }

        private void CopySchedule()
        {
            if (!(AssociatedObject?.DataContext is EditScheduleViewModel) || targetItem == null)
            {
                return;
            }

            // ToList makes a separate list, so later changes to the day's selection do not change
            // what gets pasted.
            timeslotsToPaste = targetItem.SelectedTimeslots.Where(t => t != null).Cast<TimeslotModel>().ToList();
        }

        private void PasteSchedule()
        {
            var editScheduleViewModel = AssociatedObject?.DataContext as EditScheduleViewModel;
            // The target is the day right-clicked most recently, which may differ from the day the
            // slots were copied from.
            if (editScheduleViewModel == null || targetItem == null || timeslotsToPaste == null)
            {
                return;
            }

            editScheduleViewModel.PasteTimeslots(timeslotsToPaste, targetItem);
        }
    }
}
