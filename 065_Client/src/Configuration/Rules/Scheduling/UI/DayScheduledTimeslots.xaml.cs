/*
 * Shows one day as a row of fixed-length time slots in a list box, lets the user mark ranges with
 * the mouse, and converts between those selections and timeslot models. The slot items are built
 * lazily and only once by AddListBoxItems, which measure, load, fill and select-all each call
 * first. A left-button press records an anchor slot and whether the drag adds or removes. Mouse
 * moves repaint the range between the anchor and the pointer through MarkItems, which keeps the
 * painted bounds in oldStartIndex and oldEndIndex, and the button release commits that range to
 * the list's selection. RetrieveTimeslots merges consecutive selected slots into one model each,
 * and FillTimeslot maps a model back onto slot indexes.
 */
using System;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Telvonex.ClientCommunication.Servers;
using Client.Common.UI.UIHelpers;
using Client.Configuration.Rules.RuleHandling.Data.Schedules;
using Client.Properties;

namespace Client.Configuration.Rules.Scheduling.UI
{
    public partial class DayScheduledTimeslots
    {
        /// <summary>
        /// Backing store for Timeslots; the collection is read in UserControl_Loaded and no change
        /// callback is registered, so assigning it after load does not repaint the slots.
        /// </summary>
        public static readonly DependencyProperty TimeslotsProperty =
            DependencyProperty.Register("Timeslots", typeof (ObservableCollection<TimeslotDailyModel>), typeof (DayScheduledTimeslots));
        /// <summary>
        /// Culture captured at construction; the hour labels and hover tooltips are formatted with
        /// its short time pattern.
        /// </summary>
        private readonly CultureInfo culture = CultureInfo.CurrentCulture;
        /// <summary>
        /// Fixed Y position inside the list used for hit-testing while dragging, so the pointer may
        /// drift above or below the row and still resolve to the slot under its X position; 10 lies
        /// within both item heights, 12 and 20, set in AddListBoxItems.
        /// </summary>
        private readonly int itemYMeanValue = 10;
        /// <summary>
        /// Colour of the range being dragged but not yet committed; the constructor may replace it
        /// with a theme brush.
        /// </summary>
        private readonly Brush markingBrush = Brushes.LightBlue;
        /// <summary>
        /// Colour of committed selected slots; the constructor replaces it with BlueBrush or
        /// Blue4Brush when either resource is found.
        /// </summary>
        private readonly Brush selectedBrush = Brushes.Blue;
        /// <summary>
        /// Every index calculation derives from this size: slots per hour is 60 divided by it, so
        /// at fifteen minutes a day has 24 * 4 = 96 slots.
        /// </summary>
        private readonly SlotSizesInMinutes slotSizeInMinutes = DefaultSlotSizeInMinutes;
        /// <summary>
        /// Background of unselected slots; the constructor changes it only together with the
        /// marking brush.
        /// </summary>
        private readonly Brush unselectedBrush = Brushes.Transparent;
        /// <summary>
        /// Slot the pointer was last over during a drag; MouseMove returns early while it is
        /// unchanged, so MarkItems runs only when the pointer reaches a new slot.
        /// </summary>
        private ListBoxItem lastItem;
        /// <summary>
        /// Index of the slot where the drag began; the marked range always spans from here to the
        /// current slot, in either direction.
        /// </summary>
        private int firstItemIndex;
        /// <summary>
        /// True when the drag began on an already selected slot, in which case releasing the button
        /// deselects the dragged range instead of selecting it.
        /// </summary>
        private bool removeItems;
        /// <summary>
        /// Bounds of the range currently painted with the marking brush; MarkItems compares new
        /// bounds with these to recolour only the difference.
        /// </summary>
        private int oldStartIndex;
        private int oldEndIndex;
        /// <summary>
        /// Set on button-down over a slot and cleared only on button-up; while set, drag moves are
        /// processed and hover tooltips are not updated.
        /// </summary>
        private bool startedSelection;
        /// <summary>
        /// Guards AddListBoxItems so the slot items are created once.
        /// </summary>
        private bool itemsAdded;

        public DayScheduledTimeslots()
        {
            InitializeComponent();
            // Hour labels are built from today's date with only the time part shown, in the
            // culture's short time pattern.
            string shortTimePattern = culture.DateTimeFormat.ShortTimePattern;
            DateTime now = DateTime.Now;
            var time = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
            time0000.Text = time.ToString(shortTimePattern, culture);

            time = new DateTime(now.Year, now.Month, now.Day, 6, 0, 0);
            time0600.Text = time.ToString(shortTimePattern, culture);

            time = new DateTime(now.Year, now.Month, now.Day, 12, 0, 0);
            time1200.Text = time.ToString(shortTimePattern, culture);

            time = new DateTime(now.Year, now.Month, now.Day, 18, 0, 0);
            time1800.Text = time.ToString(shortTimePattern, culture);

            // The end-of-day label also uses midnight, because a DateTime cannot hold hour 24, so
            // it shows the same text as the first label.
            time = new DateTime(now.Year, now.Month, now.Day, 0, 0, 0);
            time2400.Text = time.ToString(shortTimePattern, culture);

            // The marking and unselected brushes are chosen as a pair: LightBlueBrush goes with a
            // white background, otherwise Blue3Brush goes with a colour parsed from a fixed
            // string; if neither resource exists, the field defaults stay.
            var brush = (Brush) TryFindResource("LightBlueBrush");
            if (brush != null)
            {
                markingBrush = brush;
                unselectedBrush = Brushes.White;
            }
            else
            {
                brush = (Brush) TryFindResource("Blue3Brush");
                if (brush != null)
                {
                    markingBrush = brush;
                    unselectedBrush = (Brush) new BrushConverter().ConvertFromString("#88AAAAAA");
                }
            }

            // The selected colour is looked up on its own, trying BlueBrush and then Blue4Brush.
            var blueBrush = (Brush) TryFindResource("BlueBrush");
            if (blueBrush != null)
            {
                selectedBrush = blueBrush;
            }
            else
            {
                blueBrush = (Brush) TryFindResource("Blue4Brush");
                if (blueBrush != null)
                {
                    selectedBrush = blueBrush;
                }
            }
        }

        public ObservableCollection<TimeslotDailyModel> Timeslots
        {
            get => (ObservableCollection<TimeslotDailyModel>) GetValue(TimeslotsProperty);
            set => SetValue(TimeslotsProperty, value);
        }

        public Brush SelectionBrush()
        {
            return selectedBrush;
        }

        public Brush UnSelectionBrush()
        {
            return unselectedBrush;
        }

        /// <summary>
        /// Walks the slots in order and turns each run of consecutive selected slots into one
        /// weekly model that starts at the run's first slot and lasts the sum of the run's slot
        /// lengths. For example, at fifteen minutes with slots 4 to 7 selected, the result is a
        /// 01:00 slot of 4 * 900 = 3600 seconds. When nothing is selected, the collection is empty.
        /// </summary>
        public ObservableCollection<TimeslotModel> RetrieveTimeslots(DayOfWeek dayOfWeek)
        {
            var timeslots = new ObservableCollection<TimeslotModel>();
            // True while inside a run of selected slots; currentItem holds the run's first slot.
            bool currentSelected = false;
            ScheduleListBoxItem currentItem = null;
            long lengthInSeconds = 0;
            for (int i = 0; i < timeSlotList.Items.Count; i++)
            {
                var item = timeSlotList.Items[i] as ScheduleListBoxItem;
                if (item == null)
                {
                    continue;
                }

                if (timeSlotList.SelectedItems.Contains(item))
                {
                    if (!currentSelected)
                    {
                        currentItem = item;
                        lengthInSeconds = 0;
                    }

                    currentSelected = true;
                    lengthInSeconds += item.LengthInSeconds;

                    // A run that reaches the last slot has no following unselected slot to close
                    // it, so it is emitted here.
                    if (i == timeSlotList.Items.Count - 1)
                    {
                        var startTime = currentItem.StartTime;
                        var slot = new TimeslotRepeatWeeklyModel(null, null, ServerId.Empty, startTime.Hour, startTime.Minute, startTime.Second, dayOfWeek, lengthInSeconds);
                        timeslots.Add(slot);
                        currentSelected = false;
                    }
                }
                else
                {
                    // The first unselected slot after a run closes the run and emits the
                    // accumulated slot.
                    if (currentSelected)
                    {
                        var startTime = currentItem.StartTime;
                        var slot = new TimeslotRepeatWeeklyModel(null, null, ServerId.Empty, startTime.Hour, startTime.Minute, startTime.Second, dayOfWeek, lengthInSeconds);
                        timeslots.Add(slot);
                        currentSelected = false;
                    }
                }
            }

            return timeslots;
        }

        /// <summary>
        /// Uses Monday as the day for every returned slot; callers that keep only the time of day
        /// ignore it.
        /// </summary>
        public ObservableCollection<TimeslotModel> RetrieveTimeslots()
        {
            return RetrieveTimeslots(DayOfWeek.Monday);
        }

        /// <summary>
        /// Fills the selected slots based on
        /// the times in the given slot
        /// </summary>
        /// <param name="slot"></param>
        public void FillTimeslot(TimeslotModel slot)
        {
            if (slot == null)
            {
                return;
            }

            // Slots must exist before indexes can be selected, so this may be the call that
            // creates them.
            AddListBoxItems();

            // Minutes since midnight are scaled to the slot count: at fifteen minutes, 08:40 gives
            // 520 * 24 * 4 / 1440 = 34 after integer division, so a start between slot boundaries
            // rounds down to 08:30; seconds are not used.
            long startOfDayInMinutes = slot.Hour * 60 + slot.Minute;
            var startItemIndex = (int) (startOfDayInMinutes * 24 * (60 / (int) slotSizeInMinutes) / 1440);

            // Duration is treated as seconds and truncated to whole slots, so 3600 gives 4 slots
            // and anything under fifteen minutes gives none.
            var durationInSlots = (int) (slot.Duration / 60 / (int) slotSizeInMinutes);
            // The end is exclusive and is clamped to the slot count, so a range running past
            // midnight stops at the last slot.
            int endItemIndex = Math.Min(startItemIndex + durationInSlots, timeSlotList.Items.Count);
            // Existing selections are kept, so calling this for several models accumulates them.
            for (int i = startItemIndex; i < endItemIndex; i++)
            {
                var item = timeSlotList.Items[i] as ScheduleListBoxItem;
                if (item != null)
                {
                    timeSlotList.SelectedItems.Add(item);
                    MarkItem(item, selectedBrush);
                }
            }
        }

        /// <summary>
        /// Resets every slot's colour and clears the selection; it does not create the slots, so
        /// before they exist it only unselects an empty list.
        /// </summary>
        public void RemoveAllTimeslots()
        {
            foreach (ScheduleListBoxItem item in timeSlotList.Items)
            {
                MarkItem(item, unselectedBrush);
            }

            timeSlotList.UnselectAll();
        }

        /// <summary>
        /// Creates the slots if needed, paints each one with the selected brush and selects them
        /// all.
        /// </summary>
        public void SelectAll()
        {
            AddListBoxItems();
            foreach (ScheduleListBoxItem item in timeSlotList.Items)
            {
                MarkItem(item, selectedBrush);
            }

            timeSlotList.SelectAll();
        }

        #region Event handlers

        /// <summary>
        /// Creates the slots on first layout, then sizes them to fill the available width and
        /// places the hour labels along the row.
        /// </summary>
        protected override Size MeasureOverride(Size availableSize)
        {
            AddListBoxItems();

            // An unconstrained dimension arrives as positive infinity, which passes this test, so
            // the fixed fallbacks of 600 by 40 are used instead.
            if (availableSize.Width >= Int32.MaxValue)
            {
                availableSize.Width = 600;
            }

            if (availableSize.Height >= Int32.MaxValue)
            {
                availableSize.Height = 40;
            }

            int slots = 24 * (60 / (int) slotSizeInMinutes);
            // 35 units of the width are kept free of slots; at 600 wide, each of the 96 slots gets
            // 565 / 96, about 5.89.
            double textBoxWidth = availableSize.Width - 35;
            double slotSize = textBoxWidth / slots;

            for (int i = 0; i < timeSlotList.Items.Count; i++)
            {
                var item = timeSlotList.Items[i] as ListBoxItem;
                if (item != null)
                {
                    item.Width = slotSize;
                    if (i == 0)
                    {
                        // The first slot is one unit wider, matching the extra unit it is given in
                        // AddListBoxItems.
                        item.Width++;
                    }
                }
            }

            // The 06, 12, 18 and 24 hour labels go at a quarter, a half, three quarters and the
            // full width of the slot row.
            double time0600Left = (slotSize * slots) / 4;
            double time1200Left = (slotSize * slots * 2) / 4;
            double time1800Left = (slotSize * slots * 3) / 4;
            double time2400Left = slotSize * slots;
            time0600.SetValue(Canvas.LeftProperty, time0600Left);
            time1200.SetValue(Canvas.LeftProperty, time1200Left);
            time1800.SetValue(Canvas.LeftProperty, time1800Left);
            time2400.SetValue(Canvas.LeftProperty, time2400Left);
            // The whole available size is claimed, including the fallback values when
            // unconstrained.
            return availableSize;
        }

        /// <summary>
        /// Once the control is loaded, paints the slots for every model in Timeslots.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            AddListBoxItems();
            if (Timeslots != null)
            {
                foreach (TimeslotDailyModel slot in Timeslots)
                {
                    FillTimeslot(slot);
                }
            }
        }

        /// <summary>
        /// Starts a drag on the slot under the pointer, which becomes the anchor and the initial
        /// one-slot range. Pressing outside any slot leaves startedSelection false, so the move and
        /// release handlers ignore the gesture.
        /// </summary>
        private void TimeSlotList_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                object obj = DataBindingHelper.GetBoundItemFromPoint(timeSlotList, e.GetPosition(timeSlotList));
                var item = obj as ScheduleListBoxItem;
                if (item != null)
                {
                    lastItem = item;
                    firstItemIndex = item.Index;
                    startedSelection = true;

                    oldStartIndex = firstItemIndex;
                    oldEndIndex = firstItemIndex;
                    MarkItem(item, markingBrush);

                    // The anchor's state sets the mode for the whole drag: starting on a selected
                    // slot removes, otherwise the drag adds.
                    if (timeSlotList.SelectedItems.Contains(item))
                    {
                        removeItems = true;
                    }
                    else
                    {
                        removeItems = false;
                    }
                }
            }
        }

        /// <summary>
        /// With the button held, it extends the marked range during a drag; without it, it sets the
        /// hovered slot's tooltip to the span of the run of like slots around it.
        /// </summary>
        private void ListBox_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.LeftButton == MouseButtonState.Pressed)
            {
                if (!startedSelection)
                {
                    return;
                }

                Point position = e.GetPosition(timeSlotList);
                // Only X matters for picking the slot; see itemYMeanValue.
                position.Y = itemYMeanValue;

                object obj = DataBindingHelper.GetBoundItemFromPoint(timeSlotList, position);
                var item = obj as ScheduleListBoxItem;
                // When no slot is at that X, a point left of the row clamps to the first slot and
                // any other miss to the last, so dragging off either end marks through to that
                // end.
                if (item == null)
                {
                    if (position.X <= 0)
                    {
                        item = timeSlotList.Items[0] as ScheduleListBoxItem;
                    }
                    else
                    {
                        item = timeSlotList.Items[timeSlotList.Items.Count - 1] as ScheduleListBoxItem;
                    }
                }

                if (item != null)
                {
                    if (item == lastItem)
                    {
                        //If we have not spun past another item: stop
                        return;
                    }

                    int newIndex = item.Index;
                    // MarkItems expects start <= end, so the anchor and the current index are
                    // ordered here; dragging left of the anchor makes the anchor the end of the
                    // range.
                    if (newIndex < firstItemIndex)
                    {
                        MarkItems(newIndex, firstItemIndex);
                    }
                    else
                    {
                        MarkItems(firstItemIndex, newIndex);
                    }

                    lastItem = item;
                }
            }
            else
            {
                // startedSelection is cleared only by the button-up handler; until it runs,
                // hovering does not update tooltips.
                if (startedSelection)
                {
                    return;
                }

                object obj = DataBindingHelper.GetBoundItemFromPoint(timeSlotList, e.GetPosition(timeSlotList));

                var item = obj as ScheduleListBoxItem;
                if (item != null)
                {
                    // Finds the run of consecutive slots that share this slot's selected state by
                    // walking left and then right until the state changes or the row ends. For
                    // example, with slots 8 to 11 selected, hovering slot 9 gives start 8 and end
                    // 11, and the tooltip spans slot 8's start time to slot 11's end time.
                    bool currentSelected = timeSlotList.SelectedItems.Contains(item);
                    bool selected = currentSelected;
                    int index = item.Index;
                    int startItemIndex = index;
                    while (selected == currentSelected)
                    {
                        // The first slot was reached, so the run starts there.
                        if (startItemIndex <= 0)
                        {
                            startItemIndex = 0;
                            break;
                        }

                        selected = timeSlotList.SelectedItems.Contains(timeSlotList.Items[startItemIndex - 1]);
                        if (selected != currentSelected)
                        {
                            break;
                        }

                        startItemIndex--;
                    }

                    int endItemIndex = index;
                    selected = currentSelected;
                    while (selected == currentSelected)
                    {
                        // The last slot was reached, so the run ends there.
                        if (endItemIndex + 1 >= timeSlotList.Items.Count)
                        {
                            endItemIndex = timeSlotList.Items.Count - 1;
                            break;
                        }

                        selected = timeSlotList.SelectedItems.Contains(timeSlotList.Items[endItemIndex + 1]);
                        if (selected != currentSelected)
                        {
                            break;
                        }

                        endItemIndex++;
                    }

                    var startItem = timeSlotList.Items[startItemIndex] as ScheduleListBoxItem;
                    var endItem = timeSlotList.Items[endItemIndex] as ScheduleListBoxItem;

                    string representation;
                    // Selected runs get the schedule-on resource text appended; unselected runs
                    // show only the time span.
                    if (timeSlotList.SelectedItems.Contains(item))
                    {
                        representation = ConvertIndexToTimeForDisplay(startItem, endItem);
                        item.ToolTip = representation + " (" + Properties.Resources.Schedule_Editor_ScheduleOn + ")";
                    }
                    else
                    {
                        string correctedRepresentation = ConvertIndexToTimeForDisplay(startItem, endItem);

                        item.ToolTip = correctedRepresentation;
                    }
                }
            }
        }

        /// <summary>
        /// Commits the range last painted by MarkItems, or only the anchor if the pointer never
        /// reached another slot. It selects or deselects that range according to removeItems and
        /// replaces the marking colour with the final one.
        /// </summary>
        private void TimeSlotList_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (!startedSelection)
            {
                return;
            }

            for (int i = oldStartIndex; i <= oldEndIndex; i++)
            {
                var item = timeSlotList.Items[i] as ScheduleListBoxItem;
                if (item != null)
                {
                    if (removeItems)
                    {
                        timeSlotList.SelectedItems.Remove(item);
                        MarkItem(item, unselectedBrush);
                    }
                    else
                    {
                        timeSlotList.SelectedItems.Add(item);
                        MarkItem(item, selectedBrush);
                    }
                }
            }

            // Ends the drag so hover tooltips resume.
            startedSelection = false;
        }

        #endregion

        #region Methods

        /// <summary>
        /// Sets colour only; selection state is held separately in the list's SelectedItems.
        /// </summary>
        private static void MarkItem(ListBoxItem item, Brush brush)
        {
            item.Background = brush;
        }

        /// <summary>
        /// Creates one styled item per slot. Item 0 gets the first-hour style and one extra unit of
        /// width; the last slot of each hour is tall, using the named-hour style every quarter day
        /// and the mini-hour style otherwise; the rest are short. At fifteen minutes, items 3, 7,
        /// 11 and so on are hour ticks, and items 23, 47, 71 and 95 use the named style.
        /// </summary>
        private void AddListBoxItems()
        {
            if (itemsAdded)
            {
                return;
            }

            // Unlike TryFindResource used for the brushes, FindResource throws when a style key is
            // missing.
            var smallStyle = (Style) FindResource("ListBoxItemStyle1");
            var firstHourStyle = (Style) FindResource("FirstHourListBoxItem");
            var mediumStyle = (Style) FindResource("HourMiniListBoxItem");
            var bigStyle = (Style) FindResource("NamedHourListBoxItem");

            // Each slot width gives the same day width of 576, for example 96 * 6 at fifteen
            // minutes; MeasureOverride later overwrites these widths to fit the available space.
            int slotWidth = 6;
            int unitHeight = 12;
            int bigHeight = 20;

            switch (slotSizeInMinutes)
            {
                case SlotSizesInMinutes.FiveMinutes:
                    slotWidth = 2;
                    break;
                case SlotSizesInMinutes.TenMinutes:
                    slotWidth = 4;
                    break;
                case SlotSizesInMinutes.FifteenMinutes:
                    slotWidth = 6;
                    break;
                case SlotSizesInMinutes.TwentyMinutes:
                    slotWidth = 8;
                    break;
                case SlotSizesInMinutes.ThirtyMinutes:
                    slotWidth = 12;
                    break;
            }

            int itemCount = 24 * (60 / (int) slotSizeInMinutes);
            for (int i = 0; i < itemCount; i++)
            {
                var newItem = new ScheduleListBoxItem();
                newItem.Index = i;
                newItem.StartTime = ConvertIndexToDateTime(i);
                // Every slot has the same length; RetrieveTimeslots sums these lengths per run.
                newItem.LengthInSeconds = (int) slotSizeInMinutes * 60;

                if (i == 0)
                {
                    newItem.Style = firstHourStyle;
                    newItem.ApplyTemplate();
                    newItem.Height = bigHeight;
                    newItem.Width = slotWidth + 1;
                }
                else if ((i + 1) % (60 / (int) slotSizeInMinutes) == 0) //Hour/unit min
                {
                    if ((i + 1) % (itemCount / 4) == 0)
                    {
                        newItem.Style = bigStyle;
                    }
                    else
                    {
                        newItem.Style = mediumStyle;
                    }

                    newItem.ApplyTemplate();
                    newItem.Height = bigHeight;
                    newItem.Width = slotWidth;
                }
                else
                {
                    newItem.Style = smallStyle;
                    newItem.ApplyTemplate();
                    newItem.Height = unitHeight;
                    newItem.Width = slotWidth;
                }

                timeSlotList.Items.Add(newItem);
                // New slots start with the unselected colour.
                MarkItem(newItem, unselectedBrush);
            }

            itemsAdded = true;
        }

        /// <summary>
        /// Moves the marked range from the previous bounds to startIndex through endIndex by
        /// recolouring only the slots that leave or join it, then stores the new bounds.
        /// Out-of-range bounds are ignored and leave the previous range in place. For example, with
        /// anchor 10 and old range 10 to 14, dragging back to 12 removes 13 and 14; crossing to 7
        /// gives range 7 to 10, removing 11 to 14 and marking 7 to 10.
        /// </summary>
        private void MarkItems(int startIndex, int endIndex)
        {
            if (startIndex < 0 || startIndex >= timeSlotList.Items.Count ||
                endIndex < 0 || endIndex >= timeSlotList.Items.Count)
            {
                return;
            }

            //Remove colour
            int removecolourIndexStart = -1;
            // With both ends at -1 nothing is removed, since the loop's bounds check skips index
            // -1.
            int removeColourIndexEnd = -1;

            //Add colour
            int addIndexStart = startIndex;
            // When no case below matches, the whole new range is marked and nothing is removed.
            int addIndexEnd = endIndex;

            if (endIndex > oldEndIndex && startIndex == oldStartIndex)
            {
                //Spin down to lower index
                //No Removal of colour
                addIndexStart = oldEndIndex + 1;
                addIndexEnd = endIndex;
            }
            else if (endIndex < oldEndIndex && startIndex == oldStartIndex)
            {
                //Spin up to higher index
                removecolourIndexStart = endIndex + 1;
                removeColourIndexEnd = oldEndIndex;
            }
            else if (endIndex < oldEndIndex && startIndex < oldStartIndex)
            {
                //Spin down and up
                removecolourIndexStart = endIndex + 1;
                removeColourIndexEnd = oldEndIndex;
                addIndexStart = startIndex;
                addIndexEnd = endIndex;
            }
            else if (startIndex < oldStartIndex && endIndex == oldEndIndex)
            {
                //Spin up to lower index
                //No removal of colour
                addIndexStart = startIndex;
                addIndexEnd = oldStartIndex - 1;
            }
            else if (startIndex > oldStartIndex && endIndex == oldEndIndex)
            {
                //Spin down to higher index
                removecolourIndexStart = oldStartIndex;
                removeColourIndexEnd = startIndex - 1;
            }
            else if (startIndex > oldStartIndex && endIndex > oldEndIndex)
            {
                //Spin down and up
                removecolourIndexStart = oldStartIndex;
                removeColourIndexEnd = startIndex - 1;
                addIndexStart = startIndex;
                addIndexEnd = endIndex;
            }

            //Removed part
            for (int rI = removecolourIndexStart; rI <= removeColourIndexEnd; rI++)
            {
                if (rI >= 0 && rI < timeSlotList.Items.Count)
                {
                    var item = timeSlotList.Items[rI] as ScheduleListBoxItem;
                    if (item != null)
                    {
                        // A slot leaving the marked range shows its committed state again, not
                        // simply the unselected colour.
                        if (timeSlotList.SelectedItems.Contains(item))
                        {
                            MarkItem(item, selectedBrush);
                        }
                        else
                        {
                            MarkItem(item, unselectedBrush);
                        }
                    }
                }
            }

            //Added part
            for (int rI = addIndexStart; rI <= addIndexEnd; rI++)
            {
                if (rI >= 0 && rI < timeSlotList.Items.Count)
                {
                    var item = timeSlotList.Items[rI] as ScheduleListBoxItem;
                    if (item != null)
                    {
                        MarkItem(item, markingBrush);
                    }
                }
            }

            //OldVariables
            oldStartIndex = startIndex;
            // Together with oldStartIndex, this is the range the button-up handler commits.
            oldEndIndex = endIndex;
        }

        /// <summary>
        /// Formats "start - end" from the first slot's start time and the last slot's end time in
        /// the culture's short time pattern; returns empty when either slot is missing.
        /// </summary>
        private string ConvertIndexToTimeForDisplay(ScheduleListBoxItem startItem, ScheduleListBoxItem endItem)
        {
            if (startItem == null || endItem == null)
            {
                return string.Empty;
            }

            var start = startItem.StartTime;
            var end = endItem.EndTime;
            string pattern = culture.DateTimeFormat.ShortTimePattern;
            string startString = start.ToString(pattern, culture);
            string endString = end.ToString(pattern, culture);

            return startString + " - " + endString;
        }

        /// <summary>
        /// Maps a slot index to its start time on today's date; at fifteen minutes, which is 4
        /// slots per hour, index 34 gives hour 34 / 4 = 8 and minute 34 % 4 * 15 = 30, so 08:30.
        /// </summary>
        private DateTime ConvertIndexToDateTime(int index)
        {
            int hour = index / (60 / (int)slotSizeInMinutes) % 24;
            int minute = (index % (60 / (int)slotSizeInMinutes)) * (int)slotSizeInMinutes;
            DateTime now = DateTime.Now;
            return new DateTime(now.Year, now.Month, now.Day, hour, minute, 0);
        }

        #endregion

        /// <summary>
        /// The values are the slot lengths in minutes and are cast to int for arithmetic; each
        /// divides 60 evenly, so an hour holds a whole number of slots.
        /// </summary>
        private enum SlotSizesInMinutes
        {
            FiveMinutes = 5,
            TenMinutes = 10,
            FifteenMinutes = 15,
            TwentyMinutes = 20,
            ThirtyMinutes = 30
        }

        private static readonly SlotSizesInMinutes DefaultSlotSizeInMinutes = SlotSizesInMinutes.FifteenMinutes;
    }
}
