/*
 * Tracks user interaction with WPF controls through attached properties that XAML sets on
 * elements. Giving an element a non-blank TelemetryName subscribes a handler chosen by the
 * element's type. Each handler funnels into SendTelemetry, which checks the name, the loaded state
 * and an optional per-event condition before calling Telemetry.PageView. EnableTelemetry on a
 * PolygonOverlayControl names the overlay's parts on each press, and those names attach their own
 * handlers. The Command property wraps an InputBinding's command so that each execution is
 * reported first. Static helpers send hotkey, dialog-result and cancellation entries directly.
 */
#nullable enable
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Shapes;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;
using Telvonex.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Application.Hotkey.HotkeyTab;
using Client.Application.Hotkey.Settings;
using Client.Common.UI.Controls;
using Client.Common.UI.Controls.TimeLine;
using Client.Common.UI.Controls.TreeView;
using Client.Common.UI.UIHelpers;
using Client.Tabs;
using CA.Core.Telemetering;
using EventArgs = System.EventArgs;

namespace Client.Common.Telemetering
{
    /// <summary>
    /// Every attached property here registers with this class as owner, and every handler is
    /// static, so the class holds no per-instance state beyond the values stored on the elements
    /// themselves.
    /// </summary>
    public static class UserInteractionTelemetry
    {
        /// <summary>
        /// The client's handler the program sets at start (tab names for the telemetry).
        /// </summary>
        public static CustomUIComponentHandler? ExternalHandler { get; set; }

        /// <summary>
        /// For a listener of the interactions; this generation sends its page views itself (Telemetry.PageView).
        /// </summary>
        public static event EventHandler<Telvonex.UI.Telemetry.UserInteractionEventArgs>? InteractionTriggered;

        /// <summary>
        /// Members reach telemetry through ToString() as the action text, so renaming one changes
        /// the reported string.
        /// </summary>
        private enum UIElementAction
        {
            AddedNodeIn,
            Clicked,
            Collapsed,
            DeselectedAllItemsIn,
            DoubleClicked,
            Dragged,
            Expanded,
            Invoked,
            Opened,
            Removed,
            Selected,
            SelectedItemIn,
            SelectedItemsIn,
            TriedInvoking
        }

        /// <summary>
        /// Acts only on PolygonOverlayControl, where true hooks PreviewMouseDown to name the
        /// overlay's thumbs and polygons; on other types the value is stored but nothing is
        /// attached.
        /// </summary>
        public static readonly DependencyProperty EnableTelemetryProperty =
            DependencyProperty.RegisterAttached(
                "EnableTelemetry", typeof(bool), typeof(UserInteractionTelemetry), new UIPropertyMetadata(defaultValue: false, EnableTelemetryPropertyChangedCallback));

        /// <summary>
        /// The main switch: a change to a non-blank name attaches the type's handlers, and a change
        /// to null, empty or whitespace detaches them.
        /// </summary>
        public static readonly DependencyProperty TelemetryNameProperty =
            DependencyProperty.RegisterAttached(
                "TelemetryName", typeof(string), typeof(UserInteractionTelemetry), new UIPropertyMetadata(defaultValue: string.Empty, TelemetryNamePropertyChangedCallback));

        /// <summary>
        /// Lets code point an element at a logical owner; ThumbOnRemoved reports a thumb only when
        /// this holds a PolygonOverlayControl.
        /// </summary>
        public static readonly DependencyProperty TelemetryParentProperty =
            DependencyProperty.RegisterAttached(
                "TelemetryParent", typeof(DependencyObject), typeof(UserInteractionTelemetry), new UIPropertyMetadata(defaultValue: null));

        /// <summary>
        /// Default value text for a report when the handler passes none; list item values also feed
        /// the "selected" list built by GetListBoxValue.
        /// </summary>
        public static readonly DependencyProperty TelemetryValueProperty =
            DependencyProperty.RegisterAttached(
                "TelemetryValue", typeof(string), typeof(UserInteractionTelemetry), new UIPropertyMetadata(defaultValue: null));

        /// <summary>
        /// Attached flag, false by default, set from text through bool.Parse like the other flags.
        /// </summary>
        public static readonly DependencyProperty TelemetryParentBlockerProperty =
            DependencyProperty.RegisterAttached(
                "TelemetryParentBlocker", typeof(bool), typeof(UserInteractionTelemetry), new UIPropertyMetadata(defaultValue: false));

        /// <summary>
        /// On a ListBoxItem, true is required before a press reports Selected; on a ListBox, true
        /// stops ListBoxSelection from reporting at all.
        /// </summary>
        public static readonly DependencyProperty IgnoreMultipleConcurrentSelects =
            DependencyProperty.RegisterAttached(
                "IgnoreMultipleConcurrentSelects", typeof(bool), typeof(UserInteractionTelemetry), new UIPropertyMetadata(defaultValue: false));

        /// <summary>
        /// Only meaningful on an InputBinding, whose own Command is replaced by a reporting
        /// wrapper.
        /// </summary>
        public static readonly DependencyProperty CommandProperty =
            DependencyProperty.RegisterAttached(
                "Command", typeof(ICommand), typeof(UserInteractionTelemetry), new UIPropertyMetadata(defaultValue: null, CommandPropertyChangedCallback));

        #region Setters/getters

        /// <summary>
        /// The value arrives as text and goes through bool.Parse, so "True" or "false" work but any
        /// other string throws FormatException; a null element is skipped.
        /// </summary>
        public static void SetEnableTelemetry(this DependencyObject element, string value) => element?.SetValue(EnableTelemetryProperty, bool.Parse(value));
        public static bool GetEnableTelemetry(this DependencyObject element) => element != null && (bool)element.GetValue(EnableTelemetryProperty);

        public static void SetTelemetryName(this DependencyObject element, string value) => element?.SetValue(TelemetryNameProperty, value);
        public static string? GetTelemetryName(this DependencyObject element) => (string?)element?.GetValue(TelemetryNameProperty);
        /// <summary>
        /// Null, empty and whitespace names all count as no name, matching the test the
        /// name-changed callback uses to detach.
        /// </summary>
        public static bool HasTelemetryName(this DependencyObject element) => !string.IsNullOrWhiteSpace(element != null ? element.GetTelemetryName() : null);

        public static void SetTelemetryParent(this DependencyObject element, DependencyObject? value) => element?.SetValue(TelemetryParentProperty, value);
        public static DependencyObject? GetTelemetryParent(this DependencyObject element) => (DependencyObject?)element?.GetValue(TelemetryParentProperty);

        public static void SetTelemetryValue(this DependencyObject element, string? value) => element?.SetValue(TelemetryValueProperty, value);
        public static string? GetTelemetryValue(this DependencyObject element) => (string?)element?.GetValue(TelemetryValueProperty);

        public static void SetTelemetryParentBlocker(this DependencyObject element, string value) => element?.SetValue(TelemetryParentBlockerProperty, bool.Parse(value));
        public static bool GetTelemetryParentBlocker(this DependencyObject element) => element != null && (bool)element.GetValue(TelemetryParentBlockerProperty);

        public static void SetIgnoreMultipleConcurrentSelects(this DependencyObject element, string value) => element?.SetValue(IgnoreMultipleConcurrentSelects, bool.Parse(value));
        public static bool GetIgnoreMultipleConcurrentSelects(this DependencyObject element) => element != null && (bool)element.GetValue(IgnoreMultipleConcurrentSelects);

        public static void SetCommand(this DependencyObject element, ICommand? value) => element?.SetValue(CommandProperty, value);
        public static ICommand? GetCommand(this DependencyObject element) => (ICommand?)element?.GetValue(CommandProperty);
        #endregion

        #region Property changed callbacks

        private static void EnableTelemetryPropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // A null or non-bool new value counts as disabled, so clearing the property detaches
            // the handler.
            var isTelemetryEnabled = e.NewValue is bool boolValue && boolValue;

            if (dependencyObject is PolygonOverlayControl polygonOverlayControl)
            {
                // Removing before adding keeps at most one subscription when the value is set to
                // true repeatedly.
                polygonOverlayControl.PreviewMouseDown -= PolygonOverlayControlOnEnableTelemetry;
                if (isTelemetryEnabled)
                {
                    polygonOverlayControl.PreviewMouseDown += PolygonOverlayControlOnEnableTelemetry;
                }
            }
        }

        /// <summary>
        /// Each case removes its handlers before optionally re-adding them, so renaming "A" to "B"
        /// leaves one subscription and renaming to "" leaves none.
        /// </summary>
        private static void TelemetryNamePropertyChangedCallback(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            var telemetryName = e.NewValue as string;
            var isTelemetryEnabled = !string.IsNullOrWhiteSpace(telemetryName);

            // The first matching case wins, so derived types must come before their bases:
            // CalendarDayButton precedes Button and RadioButton precedes ToggleButton, while
            // CheckBox falls through to ToggleButton.
            switch (dependencyObject)
            {
                case CalendarDayButton calendarDayButton:
                    calendarDayButton.GotFocus -= CalendarDayButtonOnFocused;
                    if (isTelemetryEnabled)
                    {
                        calendarDayButton.GotFocus += CalendarDayButtonOnFocused;
                    }

                    break;
                case UI.Controls.ArrowHyperlinkControl.ArrowHyperlink arrowHyperlink:
                    arrowHyperlink.PreviewMouseLeftButtonDown -= ArrowHyperlinkOnClicked;
                    if (isTelemetryEnabled)
                    {
                        arrowHyperlink.PreviewMouseLeftButtonDown += ArrowHyperlinkOnClicked;
                    }

                    break;
                // Mouse capture on press stands in for a click, so keyboard activation, which
                // takes no capture, is not reported.
                case Button button:
                    button.GotMouseCapture -= ButtonOnClicked;
                    if (isTelemetryEnabled)
                    {
                        button.GotMouseCapture += ButtonOnClicked;
                    }

                    break;
                // The tunnelling preview event reaches the canvas for releases on any of its
                // descendants, so those are reported as canvas clicks.
                case Canvas canvas:
                    canvas.PreviewMouseLeftButtonUp -= CanvasOnClicked;
                    if (isTelemetryEnabled)
                    {
                        canvas.PreviewMouseLeftButtonUp += CanvasOnClicked;
                    }

                    break;
                // Opening and selection are separate reports; selection is only reported while the
                // drop-down is open.
                case ComboBox comboBox:
                    comboBox.DropDownOpened -= ComboBoxOnOpened;
                    comboBox.SelectionChanged -= ComboBoxOnSelectedItemIn;
                    if (isTelemetryEnabled)
                    {
                        comboBox.DropDownOpened += ComboBoxOnOpened;
                        comboBox.SelectionChanged += ComboBoxOnSelectedItemIn;
                    }

                    break;
                case ContextMenu contextMenu:
                    contextMenu.Opened -= ContextMenuOnOpened;
                    if (isTelemetryEnabled)
                    {
                        contextMenu.Opened += ContextMenuOnOpened;
                    }

                    break;
                // Both directions are hooked; each handler reports only while the mouse is over
                // the expander.
                case Expander expander:
                    expander.Collapsed -= ExpanderOnCollapsed;
                    expander.Expanded -= ExpanderOnExpanded;
                    if (isTelemetryEnabled)
                    {
                        expander.Collapsed += ExpanderOnCollapsed;
                        expander.Expanded += ExpanderOnExpanded;
                    }

                    break;
                case HotkeyTextBoxControl hotkeyTextBoxControl:
                    hotkeyTextBoxControl.PreviewMouseDown -= HotkeyTextBoxControlOnClicked;
                    if (isTelemetryEnabled)
                    {
                        hotkeyTextBoxControl.PreviewMouseDown += HotkeyTextBoxControlOnClicked;
                    }

                    break;
                case Hyperlink hyperlink:
                    hyperlink.PreviewMouseLeftButtonDown -= HyperlinkOnClicked;
                    if (isTelemetryEnabled)
                    {
                        hyperlink.PreviewMouseLeftButtonDown += HyperlinkOnClicked;
                    }

                    break;
                case ListBox listBox:
                    listBox.PreviewDrop -= ListBoxOnDragged;
                    listBox.PreviewMouseUp -= ListBoxOnPreviewMouseUp;
                    listBox.PreviewKeyUp -= ListBoxOnKeyUp;
                    if (isTelemetryEnabled)
                    {
                        listBox.PreviewDrop += ListBoxOnDragged;
                        listBox.PreviewMouseUp += ListBoxOnPreviewMouseUp;
                        listBox.PreviewKeyUp += ListBoxOnKeyUp;
                    }

                    break;
                // Double-clicks always report, but a press reports Selected only when the item
                // also carries IgnoreMultipleConcurrentSelects set to true.
                case ListBoxItem listBoxItem:
                    listBoxItem.PreviewMouseDown -= ScheduleListBoxItemOnSelected;
                    listBoxItem.MouseDoubleClick -= ListBoxItemOnDoubleClicked;
                    if (isTelemetryEnabled)
                    {
                        listBoxItem.MouseDoubleClick += ListBoxItemOnDoubleClicked;
                        listBoxItem.PreviewMouseDown += ScheduleListBoxItemOnSelected;
                    }

                    break;
                case MenuItem menuItem:
                    menuItem.Click -= MenuItemOnClicked;
                    if (isTelemetryEnabled)
                    {
                        menuItem.Click += MenuItemOnClicked;
                    }

                    break;
                case MultiSelectTreeView multiSelectTreeView:
                    multiSelectTreeView.SelectionChanged -= MultiSelectTreeViewOnSelected;
                    if (isTelemetryEnabled)
                    {
                        multiSelectTreeView.SelectionChanged += MultiSelectTreeViewOnSelected;
                    }

                    break;
                case MultiSelectTreeViewItem multiSelectTreeViewItem:
                    multiSelectTreeViewItem.MouseDoubleClick -= MultiSelectTreeViewItemOnDoubleClicked;
                    if (isTelemetryEnabled)
                    {
                        multiSelectTreeViewItem.MouseDoubleClick += MultiSelectTreeViewItemOnDoubleClicked;
                    }

                    break;
                // The range slider keeps no handlers itself; the name, including a blank one that
                // detaches, is forwarded to its inner Slider.
                case NumericRangeSlider numericRangeSlider:
                    SetTelemetryName(numericRangeSlider.Slider, telemetryName);
                    break;
                // NumericSliderControl is itself a Slider: the Slider case takes it.
                case PasswordBox passwordBox:
                    passwordBox.GotFocus -= PasswordBoxOnSelected;
                    if (isTelemetryEnabled)
                    {
                        passwordBox.GotFocus += PasswordBoxOnSelected;
                    }

                    break;
                case Polygon polygon:
                    polygon.PreviewMouseLeftButtonDown -= PolygonOnAction;
                    if (isTelemetryEnabled)
                    {
                        polygon.PreviewMouseLeftButtonDown += PolygonOnAction;
                    }

                    break;
                case Popup popup:
                    popup.Opened -= PopupOnOpened;
                    if (isTelemetryEnabled)
                    {
                        popup.Opened += PopupOnOpened;
                    }

                    break;
                // Forwards the name to the item's editor, which is then matched by this same
                // callback under its own type.
                case Client.Common.UI.Controls.PropertyGridControl.PropertyItem propertyItem:
                    SetTelemetryName(propertyItem.Editor, telemetryName);
                    break;
                // RadioButton must stay before ToggleButton, or it would get the ToggleButton
                // click handler instead of the Selected report.
                case RadioButton radioButton:
                    radioButton.GotMouseCapture -= RadioButtonOnSelected;
                    if (isTelemetryEnabled)
                    {
                        radioButton.GotMouseCapture += RadioButtonOnSelected;
                    }

                    break;
                case RepeatButton repeatButton:
                    repeatButton.Click -= RepeatButtonOnClicked;
                    if (isTelemetryEnabled)
                    {
                        repeatButton.Click += RepeatButtonOnClicked;
                    }

                    break;
                // A press reports Dragged and a release reports Clicked, so one interaction with
                // the slider produces both entries.
                case Slider slider:
                    slider.PreviewMouseLeftButtonDown -= SliderOnDragged;
                    slider.MouseLeftButtonUp -= SliderOnClicked;
                    if (isTelemetryEnabled)
                    {
                        slider.PreviewMouseLeftButtonDown += SliderOnDragged;
                        slider.MouseLeftButtonUp += SliderOnClicked;
                    }

                    break;
                case TabItem tabItem:
                    tabItem.PreviewMouseLeftButtonDown -= TabItemOnClicked;
                    if (isTelemetryEnabled)
                    {
                        tabItem.PreviewMouseLeftButtonDown += TabItemOnClicked;
                    }

                    break;
                // GotFocus bubbles from inner parts; the handler reports only when the box itself
                // holds keyboard focus.
                case TextBox textBox:
                    textBox.GotFocus -= TextBoxOnSelected;
                    if (isTelemetryEnabled)
                    {
                        textBox.GotFocus += TextBoxOnSelected;
                    }

                    break;
                // Three reports per thumb: a double-click, a right-button press read as Removed,
                // and the end of a drag.
                case Thumb thumb:
                    thumb.MouseDoubleClick -= ThumbOnDoubleClicked;
                    thumb.MouseRightButtonDown -= ThumbOnRemoved;
                    thumb.DragCompleted -= ThumbOnDragged;
                    if (isTelemetryEnabled)
                    {
                        thumb.MouseDoubleClick += ThumbOnDoubleClicked;
                        thumb.MouseRightButtonDown += ThumbOnRemoved;
                        thumb.DragCompleted += ThumbOnDragged;
                    }

                    break;
                // Also reached by CheckBox and other ToggleButton types not matched earlier.
                case ToggleButton toggleButton:
                    toggleButton.GotMouseCapture -= ToggleButtonOnClicked;
                    if (isTelemetryEnabled)
                    {
                        toggleButton.GotMouseCapture += ToggleButtonOnClicked;
                    }

                    break;
                // Selected bubbles up through ancestor items; requiring IsFocused keeps ancestors
                // from reporting a child's selection.
                case TreeViewItem treeViewItem:
                    treeViewItem.Selected -= TreeViewItemOnSelected;
                    if (isTelemetryEnabled)
                    {
                        treeViewItem.Selected += TreeViewItemOnSelected;
                    }

                    break;
            }
        }

        /// <summary>
        /// Values set on anything other than an InputBinding are stored but have no effect.
        /// </summary>
        private static void CommandPropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (d is not InputBinding binding)
            {
                return;
            }

            var command = d.GetCommand();
            // The original command is read back from the attached property and wrapped; setting
            // null clears the binding's command instead.
            binding.Command = command != null ? MakeCommand(binding, command) : null;
        }

        /// <summary>
        /// The execute delegate reports Invoked before running the wrapped command with the
        /// binding's CommandParameter, and can-execute defers entirely to the wrapped command, so
        /// enabling behaviour is unchanged.
        /// </summary>
        private static ICommand MakeCommand(ICommandSource d, ICommand command)
        {
            return new RelayCommand(() =>
                                    {
                                        // InputBinding passes the loaded check through its own
                                        // clause in IsLoadedExtension, since it is neither a
                                        // FrameworkElement nor a FrameworkContentElement.
                                        SendTelemetry<InputBinding>(d, UIElementAction.Invoked);
                                        command.Execute(d.CommandParameter);
                                    },
                                    () => command.CanExecute(d.CommandParameter));
        }

        #endregion

        #region Control events

        private static void ArrowHyperlinkOnClicked(object sender, RoutedEventArgs e) => SendTelemetry<UI.Controls.ArrowHyperlinkControl.ArrowHyperlink>(sender, UIElementAction.Clicked);

        private static void ButtonOnClicked(object sender, RoutedEventArgs e) => SendTelemetry<Button>(sender, UIElementAction.Clicked);

        private static void CalendarDayButtonOnFocused(object sender, RoutedEventArgs e) => SendTelemetry<CalendarDayButton>(sender, UIElementAction.Selected);

        private static void CanvasOnClicked(object sender, MouseButtonEventArgs e) => SendTelemetry<Canvas>(sender, UIElementAction.Clicked);

        private static void ComboBoxOnOpened(object sender, EventArgs e) => SendTelemetry<ComboBox>(sender, UIElementAction.Opened);

        /// <summary>
        /// Limited to changes made while the list is open, so changes from code or keys on a closed
        /// box are not reported.
        /// </summary>
        private static void ComboBoxOnSelectedItemIn(object sender, EventArgs e) => SendTelemetry<ComboBox>(sender, UIElementAction.SelectedItemIn, t => t.IsDropDownOpen);

        private static void ContextMenuOnOpened(object sender, EventArgs e) => SendTelemetry<ContextMenu>(sender, UIElementAction.Opened);

        private static void ExpanderOnCollapsed(object sender, RoutedEventArgs routedEventArgs) => SendTelemetry<Expander>(sender, UIElementAction.Collapsed, t => t.IsMouseOver);

        private static void ExpanderOnExpanded(object sender, RoutedEventArgs routedEventArgs) => SendTelemetry<Expander>(sender, UIElementAction.Expanded, t => t.IsMouseOver);

        private static void HotkeyTextBoxControlOnClicked(object sender, MouseButtonEventArgs e) => SendTelemetry<HotkeyTextBoxControl>(sender, UIElementAction.Clicked);

        private static void HyperlinkOnClicked(object sender, RoutedEventArgs e) => SendTelemetry<Hyperlink>(sender, UIElementAction.Clicked);

        private static void ListBoxItemOnDoubleClicked(object sender, MouseButtonEventArgs e) => SendTelemetry<ListBoxItem>(sender, UIElementAction.DoubleClicked);

        /// <summary>
        /// The sender's first selected item container is reported, not the dropped data; with none
        /// selected, SendTelemetry receives null and only logs a warning.
        /// </summary>
        private static void ListBoxOnDragged(object sender, DragEventArgs e)
        {
            var listBoxItem = (sender as ListBox)?.GetChildren<ListBoxItem>().FirstOrDefault(item => item.IsSelected);
            SendTelemetry<ListBoxItem>(listBoxItem, UIElementAction.Dragged);
        }

        private static void ListBoxOnKeyUp(object sender, KeyEventArgs e)
        {
            // Only arrow keys that move the selection are reported; all other keys return early.
            if (e.Key != Key.Up && e.Key != Key.Down)
            {
                return;
            }

            ListBoxSelection(sender as ListBox, e.OriginalSource as ListBoxItem);
        }

        /// <summary>
        /// The mouse-up source may be an inner part of an item, so the nearest ListBoxItem ancestor
        /// is looked up; a release outside any item yields null and nothing is sent.
        /// </summary>
        private static void ListBoxOnPreviewMouseUp(object sender, MouseButtonEventArgs e) =>
            ListBoxSelection(sender as ListBox, (e.OriginalSource as DependencyObject)?.FindParent<ListBoxItem>());

        private static void MenuItemOnClicked(object sender, RoutedEventArgs e) => SendTelemetry<MenuItem>(sender, UIElementAction.Clicked);

        private static void MultiSelectTreeViewItemOnDoubleClicked(object sender, RoutedEventArgs e) => SendTelemetry<MultiSelectTreeViewItem>(sender, UIElementAction.DoubleClicked, t => t.IsSelected);

        private static void MultiSelectTreeViewOnSelected(object sender, EventArgs<MultiSelectTreeViewSelectionAction> e)
        {
            // Only Selected actions on a visible tree are reported; other actions and hidden trees
            // return early.
            if (e.Data != MultiSelectTreeViewSelectionAction.Selected || sender is not MultiSelectTreeView { IsVisible: true } multiSelectTreeView)
            {
                return;
            }

            // A null SelectedItems is treated as an empty list, which reports
            // DeselectedAllItemsIn.
            var selectedItems = multiSelectTreeView.SelectedItems?.Cast<object>().ToList() ?? new List<object>();
            var selectedItemCount = selectedItems.Count;

            // The count picks the target: 0 reports on the tree, 1 on the item, and 2 or more on
            // the tree, each with a value such as "{ count: 3 }".
            switch (selectedItemCount)
            {
                case 0:
                    SendTelemetry<MultiSelectTreeView>(multiSelectTreeView, UIElementAction.DeselectedAllItemsIn, value: $"{{ count: {selectedItemCount} }}");
                    return;
                case 1:
                    // SelectedItems holds data, so the matching item container is searched for; if
                    // none is found, SendTelemetry only logs a warning.
                    var selectedTreeViewItem = multiSelectTreeView.FindVisualChild<MultiSelectTreeViewItem>(selectedItems.First());
                    SendTelemetry<MultiSelectTreeViewItem>(selectedTreeViewItem, UIElementAction.Selected, value: $"{{ count: {selectedItemCount} }}");
                    return;
                default:
                    SendTelemetry<MultiSelectTreeView>(multiSelectTreeView, UIElementAction.SelectedItemsIn, value: $"{{ count: {selectedItemCount} }}");
                    return;
            }
        }

        private static void PasswordBoxOnSelected(object sender, RoutedEventArgs e) => SendTelemetry<PasswordBox>(sender, UIElementAction.Selected);

        private static void PolygonOnAction(object sender, MouseButtonEventArgs e) => SendTelemetry<Polygon>(sender, GetPolygonAction(sender as Polygon));

        /// <summary>
        /// Runs on every press over the overlay and names its parts, and each name set triggers
        /// TelemetryNamePropertyChangedCallback to attach Thumb or Polygon handlers.
        /// </summary>
        private static void PolygonOverlayControlOnEnableTelemetry(object sender, MouseButtonEventArgs e)
        {
            if (sender is not PolygonOverlayControl polygonOverlayControl)
            {
                return;
            }

            // Thumbs get the overlay as telemetry parent, which is the condition ThumbOnRemoved
            // checks; setting an unchanged value again does not re-run the name callback.
            polygonOverlayControl.GetChildren<Thumb>().ToList().ForEach(p =>
                                                                        {
                                                                            p.SetTelemetryName("Edge");
                                                                            p.SetTelemetryParent(polygonOverlayControl);
                                                                        });

            // Polygons are found by element name; a missing one is skipped through the
            // null-conditional call.
            polygonOverlayControl.GetChildren<Polygon>().FirstOrDefault(p => p.Name == "polygonTouchableEdge")?.SetTelemetryName("Edge");
            polygonOverlayControl.GetChildren<Polygon>().FirstOrDefault(p => p.Name == "polygonArea")?.SetTelemetryName("Area");
        }

        private static void PopupOnOpened(object sender, EventArgs e) => SendTelemetry<Popup>(sender, UIElementAction.Opened);

        /// <summary>
        /// Reports only when the button is not already checked, so clicking a checked radio button
        /// sends nothing.
        /// </summary>
        private static void RadioButtonOnSelected(object sender, System.EventArgs e) => SendTelemetry<RadioButton>(sender, UIElementAction.Selected, t => t.IsChecked != true);

        private static void RepeatButtonOnClicked(object sender, System.EventArgs e) => SendTelemetry<RepeatButton>(sender, UIElementAction.Clicked);

        /// <summary>
        /// The only condition here is the attached flag, so list items without it never report
        /// their presses.
        /// </summary>
        private static void ScheduleListBoxItemOnSelected(object sender, MouseButtonEventArgs e) => SendTelemetry<ListBoxItem>(sender, UIElementAction.Selected, t => t.GetIgnoreMultipleConcurrentSelects());

        private static void SliderOnClicked(object sender, RoutedEventArgs e) => SendTelemetry<Slider>(sender, UIElementAction.Clicked);

        private static void SliderOnDragged(object sender, RoutedEventArgs e) => SendTelemetry<Slider>(sender, UIElementAction.Dragged);

        /// <summary>
        /// Pressing the tab that is already selected sends nothing.
        /// </summary>
        private static void TabItemOnClicked(object sender, MouseButtonEventArgs e) => SendTelemetry<TabItem>(sender, UIElementAction.Clicked, t => t.IsSelected == false);

        private static void TextBoxOnSelected(object sender, RoutedEventArgs e) => SendTelemetry<TextBox>(sender, UIElementAction.Selected, t => t.IsKeyboardFocused);

        private static void ThumbOnDoubleClicked(object sender, MouseButtonEventArgs e) => SendTelemetry<Thumb>(sender, UIElementAction.DoubleClicked);

        /// <summary>
        /// Inside a TimelineView the drag is reported only while it is scrubbing; a thumb with no
        /// TimelineView ancestor always passes through the "?? true".
        /// </summary>
        private static void ThumbOnDragged(object sender, DragCompletedEventArgs e) => SendTelemetry<Thumb>(sender, UIElementAction.Dragged, t => t.FindParent<TimelineView>()?.IsScrubbing ?? true);

        /// <summary>
        /// Limits Removed to thumbs that PolygonOverlayControlOnEnableTelemetry has parented to an
        /// overlay.
        /// </summary>
        private static void ThumbOnRemoved(object sender, MouseButtonEventArgs e) => SendTelemetry<Thumb>(sender, UIElementAction.Removed, t => t.GetTelemetryParent() is PolygonOverlayControl);

        /// <summary>
        /// The value is read at mouse capture, before the toggle, and names the opposite state;
        /// IsFocused must be true for the report to go out.
        /// </summary>
        private static void ToggleButtonOnClicked(object sender, EventArgs e) =>
            SendTelemetry<ToggleButton>(sender, UIElementAction.Clicked, t => (sender as ToggleButton)?.IsFocused == true, GetToggleButtonValue(sender as ToggleButton));

        private static void TreeViewItemOnSelected(object sender, RoutedEventArgs e) => SendTelemetry<TreeViewItem>(sender, UIElementAction.Selected, t => t.IsFocused);

        #endregion

        #region Generic methods

        /// <summary>
        /// The "Edge" polygon reports AddedNodeIn; any other name, including "Area" or a null
        /// polygon, reports Dragged.
        /// </summary>
        private static UIElementAction GetPolygonAction(DependencyObject polygon) =>
            polygon.GetTelemetryName() == "Edge" ? UIElementAction.AddedNodeIn : UIElementAction.Dragged;

        /// <summary>
        /// Maps the state before the toggle to the state after it: false gives "Checked", while
        /// true or null (indeterminate) gives "Unchecked".
        /// </summary>
        private static string GetToggleButtonValue(ToggleButton? t) => t?.IsChecked == false ? "Checked" : "Unchecked";

        /// <summary>
        /// Elements not yet loaded or already unloaded fail, which drops events raised during
        /// construction or teardown.
        /// </summary>
        private static bool IsLoadedExtension(this DependencyObject t) => t is FrameworkElement { IsLoaded: true } ||
                                                                          t is FrameworkContentElement { IsLoaded: true } ||
                                                                          t is InputBinding;

        /// <summary>
        /// Shared by mouse-up and arrow-key handlers: the list must be visible, the item focused,
        /// and the list's IgnoreMultipleConcurrentSelects false.
        /// </summary>
        private static void ListBoxSelection(ListBox? listBox, ListBoxItem? clickedItem)
        {
            if (listBox is null || clickedItem is null || !listBox.IsVisible || !clickedItem.IsFocused || listBox.GetIgnoreMultipleConcurrentSelects())
            {
                return;
            }

            // The value describes the whole selection, not only the clicked item, and is null for
            // single-selection lists.
            var value = GetListBoxValue(listBox);
            var selectedItems = listBox.SelectedItems.Cast<object>().ToList();

            // One selected item reports Selected on the clicked item; zero or several report on
            // the list itself.
            switch (selectedItems.Count)
            {
                case 0:
                    SendTelemetry<ListBox>(listBox, UIElementAction.DeselectedAllItemsIn, value: value);
                    return;
                case 1:
                    SendTelemetry<ListBoxItem>(clickedItem, UIElementAction.Selected, value: value);
                    return;
                default:
                    SendTelemetry<ListBox>(listBox, UIElementAction.SelectedItemsIn, value: value);
                    return;
            }
        }

        /// <summary>
        /// The sender must be a T with a non-blank name; extraRequirement, when given, must return
        /// true; and an explicit value overrides the element's TelemetryValue.
        /// </summary>
        private static void SendTelemetry<T>(object? sender, UIElementAction action, Func<T, bool>? extraRequirement = null, string? value = null)
            where T : DependencyObject
        {
            if (sender is not T element || !element.HasTelemetryName())
            {
                // A sender that is not a T is logged as "Null", and a T without a name as
                // "Unknown", along with the expected type and the action.
                var type = sender as T == null ? "Null" : (sender as T)?.HasTelemetryName() == true ? (sender as T)?.GetTelemetryName() : "Unknown";
                Log.Warn($"[TelemetryError] type: {typeof(T).Name}, telemetryName: {type}, action: {action}");
                return;
            }

            // A null extraRequirement gives null, which is not equal to false, so the check
            // passes.
            if (!element.IsLoadedExtension() || extraRequirement?.Invoke(element) == false)
            {
                return;
            }

            // The page name is the telemetry name, the control name is the runtime type (so a
            // subclass reports its own name), and the parent name comes from
            // TelemetryParentHelper.
            Telemetry.PageView(pageName: element.GetTelemetryName(), pageParentName: TelemetryParentHelper.GetSourceName(element), controlName: element.GetType().Name, action: action.ToString(),
                               valueName: value ?? element.GetTelemetryValue());
        }

        /// <summary>
        /// Builds text such as "{ count: 3, selected: A, B }" from the selection count and the
        /// distinct non-null TelemetryValue strings of the selected item containers.
        /// </summary>
        private static string? GetListBoxValue(ListBox listBox)
        {
            if (listBox.SelectionMode == SelectionMode.Single)
            {
                return null;
            }

            var selectedItemCount = listBox.SelectedItems.Count;
            // The HashSet drops duplicates, so three selected items valued "A", "A" and null give
            // "selected: A".
            var selectedItemsStr = listBox.GetChildren<ListBoxItem>().Where(item => item.IsSelected).Select(item => item.GetTelemetryValue()).Where(item => item != null)
                                          .ToHashSet();

            var infoSection = new Dictionary<string, string?>
                              {
                                  { "count", listBox.SelectionMode == SelectionMode.Single ? null : $"{selectedItemCount}" },
                                  { "selected", string.Join(", ", selectedItemsStr) }
                              };

            // Entries with blank values are left out: three selected items with no values give "{
            // count: 3 }".
            var infoLine = string.Join(", ", infoSection.Where(pair => !string.IsNullOrWhiteSpace(pair.Value)).Select(pair => $"{pair.Key}: {pair.Value}"));
            return !string.IsNullOrWhiteSpace(infoLine) ? $"{{ {infoLine} }}" : null;
        }

        /// <summary>
        /// Resolves both services on every call and names the current tab for telemetry.
        /// </summary>
        public static string GetCurrentTabTelemetryName()
        {
            var connectionStates = ServiceResolver.Resolve<IServerInformationService>().GetAllConnectionStates();
            var tabs = ServiceResolver.Resolve<ITabService>().Tabs;
            var navigatedTo = tabs?.FirstOrDefault(t => t is { IsActive: true, IsNavigatedTo: true });
            
            // The first Connected server ends the loop; the active, navigated-to tab's name is
            // returned, or "Unknown" when there is none or the tab list is null.
            foreach (var connectionState in connectionStates)
            {
                if (connectionState.Value == ServerConnectionState.Connected)
                {
                    return navigatedTo?.TelemetryTabName ?? "Unknown";
                }
            }

            // Reached when no server is connected, including when the state list is empty.
            return "Log on control";
        }

        #endregion
        
        /// <summary>
        /// Converts the enum to its member name and forwards it to the string overload.
        /// </summary>
        public static void SendHotkeyTelemetry(HotkeyName name, bool triggered, string tabName, string inputType)
        {
            SendHotkeyTelemetry(name.ToString(), triggered, tabName, inputType);
        }

        /// <summary>
        /// The form the hotkey services call, with the hotkey's name as text.
        /// </summary>
        public static void SendHotkeyTelemetry(string name, bool triggered, string tabName, string inputType)
        {
            // Arguments map to page, parent, control and action; for example name "Save", tab
            // "Playback", input "Keyboard", triggered true gives ("Save", "in Playback", "Keyboard
            // Hotkey", "Invoked"), while triggered false sends "TriedInvoking".
            Telemetry.PageView(
                name,
                $"in {tabName}",
                $"{inputType} Hotkey",
                triggered ? UIElementAction.Invoked.ToString() : UIElementAction.TriedInvoking.ToString());
        }

        /// <summary>
        /// The result's member name becomes the page, so MessageBoxResult.Yes reports a "Yes"
        /// button Clicked in "in {parentName} message dialog".
        /// </summary>
        public static void SendViewServiceResultTelemetry(MessageBoxResult result, string parentName) =>
            Telemetry.PageView(result.ToString(), $"in {parentName} message dialog", "Button", UIElementAction.Clicked.ToString());
        public static void SendProgressServiceCancellationTelemetry(string parentName) =>
            Telemetry.PageView("Cancel", $"in {parentName} progress dialog", "Button", UIElementAction.Clicked.ToString());
    }
}
