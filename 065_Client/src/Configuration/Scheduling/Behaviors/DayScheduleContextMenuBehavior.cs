/*
 * Adds copy and paste of day schedules to a grid's context menu. Each time the menu opens, the
 * behavior finds the day schedule under the click and stores it as the target. Copy takes a
 * snapshot of that day's selected timeslots, and paste hands the snapshot and the current target
 * to the grid's EditScheduleViewModel. The two menu items are rebuilt whenever the data context
 * changes and on every opening, and the menu is left empty when the grid's data context is not an
 * EditScheduleViewModel or no day schedule was clicked.
 */
using Telvonex.UI.Mvvm;
using Client.Common.Telemetering;
using Telvonex.UI.Telemetry;
using Client.Common;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Properties;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Client.Configuration.Scheduling.Behaviors
{
    /// <summary>
    /// The schedule context menu behavior for day schedule.
    /// </summary>
    public class DayScheduleContextMenuBehavior : BehaviorBase<Grid>
    {
        private readonly ICommand copyScheduleCommand;
        private readonly ICommand pasteScheduleCommand;
        /// <summary>
        /// Day schedule under the last right-click; it is overwritten on every menu opening and may
        /// be null.
        /// </summary>
        private DayScheduleViewModel targetItem;
        /// <summary>
        /// Timeslots copied by the last copy; they persist across openings so they can be pasted
        /// onto a different day.
        /// </summary>
        private System.Collections.Generic.IEnumerable<TimeslotModel> timeslotsToPaste;

        /// <summary>
        /// Constructor.
        /// </summary>
        public DayScheduleContextMenuBehavior()
        {
            copyScheduleCommand = new RelayCommand(CopySchedule);
            // Paste can only execute once a copy has stored a timeslot list.
            pasteScheduleCommand = new RelayCommand(PasteSchedule, () => timeslotsToPaste != null);
        }

        /// <summary>
        /// Default initializer which simply adds the context menu.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            // create the context menu if we don't have one
            if (AssociatedObject.ContextMenu == null)
            {
                // An existing menu is kept, but its items are replaced by UpdateContextMenuItems.
                AssociatedObject.ContextMenu = new ContextMenu();
                UserInteractionTelemetry.SetTelemetryName(AssociatedObject.ContextMenu, "Day schedule");
            }

            AssociatedObject.ContextMenuOpening += OnContextMenuOpening;
            AssociatedObject.DataContextChanged += OnDataContextChanged;

            // Builds the items right away, because the data context may already be set before
            // DataContextChanged could fire.
            UpdateContextMenuItems(AssociatedObject.DataContext as EditScheduleViewModel);
        }

        /// <summary>Remove the change data context events.</summary>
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
        /// Clears the menu and then adds the copy and paste items only when a schedule editor is
        /// bound, so an unbound grid shows no items.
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

            AssociatedObject?.ContextMenu.Items.Add(copyMenuItem);
            AssociatedObject?.ContextMenu.Items.Add(pasteMenuItem);
        }

        private void OnContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            var editScheduleViewModel = AssociatedObject?.DataContext as EditScheduleViewModel;
            var element = e.OriginalSource as FrameworkElement;
            if (AssociatedObject?.ContextMenu == null)
            {
                return;
            }

            // Cleared up front so that every early return below leaves an empty menu rather than
            // stale items from an earlier opening.
            AssociatedObject.ContextMenu.Items.Clear();

            if (editScheduleViewModel == null || element == null)
            {
                return;
            }

            // Store the clicked cell location
            targetItem = element.DataContext as DayScheduleViewModel ?? DataBindingHelper.FindDataContextParent<DayScheduleViewModel>(element);

            // If the click did not resolve to a day schedule, the menu stays empty, and copy and
            // paste have no target.
            if (targetItem == null)
            {
                return;
            }

            UpdateContextMenuItems(editScheduleViewModel);
        }

        private void CopySchedule()
        {
            if (!(AssociatedObject?.DataContext is EditScheduleViewModel) || targetItem == null)
            {
                return;
            }

            // ToList freezes the selection, so later selection changes do not alter what is
            // pasted; null entries are dropped, and Cast throws if any remaining item is not a
            // TimeslotModel.
            timeslotsToPaste = targetItem.SelectedTimeslots.Where(t => t != null).Cast<TimeslotModel>().ToList();
        }

        private void PasteSchedule()
        {
            var editScheduleViewModel = AssociatedObject?.DataContext as EditScheduleViewModel;
            if ((editScheduleViewModel == null) || targetItem == null || timeslotsToPaste == null)
            {
                return;
            }

            // Pastes the copied slots into the day that was clicked when the menu last opened,
            // which may differ from the day they were copied from.
            editScheduleViewModel.PasteTimeslots(timeslotsToPaste, targetItem);
        }
    }
}
