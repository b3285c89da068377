using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1.Private
{
    /// <summary>
    /// UserControl to display motion detection windows.
    /// </summary>
    public partial class MotionDetectionControl : UserControl
    {
        /// <summary>
        /// DependencyProperty for the MotionDetectionConfiguration property.
        /// </summary>
        public static readonly DependencyProperty MotionDetectionProperty = DependencyProperty.Register("MotionDetectionConfiguration", typeof(Vmd1ConfigurationDO), typeof(MotionDetectionControl), null);

        /// <summary>
        /// DependencyProperty for the SelectedWindow property.
        /// </summary>
        public static readonly DependencyProperty SelectedWindowProperty = DependencyProperty.Register("SelectedWindow", typeof(MotionDetectionWindowDO), typeof(MotionDetectionControl), new PropertyMetadata(new PropertyChangedCallback(OnSelectedWindowChanged)));

        /// <summary>
        /// DependencyProperty for the ParentDialog property.
        /// </summary>
        public static readonly DependencyProperty ParentDialogProperty = DependencyProperty.Register("ParentDialog", typeof(MotionDetectionConfigurationDialog), typeof(MotionDetectionControl), null);

        /// <summary>
        /// DependencyProperty for the ViewAllWindows property.
        /// </summary>
        public static readonly DependencyProperty ViewAllWindowsProperty = DependencyProperty.Register("ViewAllWindows", typeof(bool), typeof(MotionDetectionControl), null);

        /// <summary>
        /// Shared by every instance of the control, so SelectedWindow reads and writes on any
        /// instance are serialized against each other, not just within one control.
        /// </summary>
        private static object syncRoot = new object();

        /// <summary>
        /// False by default, so UpdateActivityGraph does nothing, and never touches ParentDialog,
        /// until a caller turns it on.
        /// </summary>
        private bool isUpdateActivityGraph;
        private bool isUpdateRadioButtons;
        private Point lastPositionRelativeToCanvas;
        private Point lastPositionRelativeToSelectedItem;

        #region constructors

        /// <summary>
        /// Constructs an instance of the UserControl.
        /// </summary>
        public MotionDetectionControl()
        {
            this.InitializeComponent();

            // (-1, -1) means no press has been recorded yet. Item_MouseLeftButtonDown replaces
            // both points with the real press position.
            lastPositionRelativeToCanvas = new Point(-1, -1);
            lastPositionRelativeToSelectedItem = new Point(-1, -1);
        }

        #endregion constructors

        #region public properties

        /// <summary>
        /// The configuration of motion detection windows
        /// </summary>
        public Vmd1ConfigurationDO MotionDetectionConfiguration
        {
            get { return (Vmd1ConfigurationDO)this.GetValue(MotionDetectionProperty); }
            set { this.SetValue(MotionDetectionProperty, value); }
        }

        /// <summary>
        /// The currently selected motion detection window
        /// </summary>
        public MotionDetectionWindowDO SelectedWindow
        {
            get
            {
                lock (syncRoot)
                {
                    return (MotionDetectionWindowDO)this.GetValue(SelectedWindowProperty);
                }
            }
            set
            {
                lock (syncRoot)
                {
                    this.SetValue(SelectedWindowProperty, value);
                }
            }
        }

        /// <summary>
        /// The dialog that hosts this control.
        /// </summary>
        public MotionDetectionConfigurationDialog ParentDialog
        {
            get { return (MotionDetectionConfigurationDialog)this.GetValue(ParentDialogProperty); }
            set { this.SetValue(ParentDialogProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether all windows are shown, or only the selected one.
        /// </summary>
        public bool ViewAllWindows
        {
            get { return (bool)this.GetValue(ViewAllWindowsProperty); }
            set { this.SetValue(ViewAllWindowsProperty, value); }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the activity graph of the parent dialog is updated.
        /// </summary>
        public bool IsUpdateActivityGraph
        {
            get { return this.isUpdateActivityGraph; }
            set { this.isUpdateActivityGraph = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the radio buttons are updated.
        /// </summary>
        public bool IsUpdateRadioButtons
        {
            get { return this.isUpdateRadioButtons; }
            set { this.isUpdateRadioButtons = value; }
        }

        /// <summary>
        /// Gets or sets the exclude flag of the selected window; with no window selected it reads false and a set does nothing.
        /// </summary>
        public bool IsSelectedWindowExclude
        {
            get { return this.SelectedWindow?.IsExclude ?? false; }
            set
            {
                if (this.SelectedWindow != null)
                {
                    this.SelectedWindow.IsExclude = value;
                }
            }
        }

        #endregion public properties

        #region public methods

        /// <summary>
        /// Each preset holds { ObjectSize, History, Sensitivity } in that order, as the
        /// SetPredefinedValue methods read it. From low to very high, ObjectSize falls 25, 19, 12,
        /// 7 and History rises 60, 70, 80, 90, while Sensitivity stays at 90.
        /// </summary>
        private static readonly int[] PredefinedSettingsLow = new int[] {25, 60, 90};
        private static readonly int[] PredefinedSettingsModerate = new int[] { 19, 70, 90 };
        private static readonly int[] PredefinedSettingsHigh = new int[] { 12, 80, 90 };
        private static readonly int[] PredefinedSettingsVeryHigh = new int[] { 7, 90, 90 };
        /// <summary>
        /// Updates the motion detection window selected item. 
        /// Might be possible to set SelectedWindow and MotionDetectionConfiguration.SelectedMotionDetectionWindows directly.
        /// </summary>
        /// <param name="window">the window to select.</param>
        public void SetSelectedWindow(MotionDetectionWindowDO window)
        {
            // Clears the old window's flag before switching, so at most one frame shows the yellow
            // selected border. Passing null deselects everything.
            if (this.SelectedWindow != null)
            {
                this.SelectedWindow.Window.IsSelected = false;
            }

            this.SelectedWindow = window;

            if (this.SelectedWindow != null)
            {
                this.SelectedWindow.Window.IsSelected = true;
            }
            // Moves the new selection to the end of the collection so it is drawn on top.
            this.UpdateZOrder();
        }

        /// <summary>
        /// Finds the <c>MotionDetectionWindowDO</c> and calls <c>SetSelectedWindow</c>.
        /// </summary>
        /// <param name="windowToSelect">The window to select.</param>
        public void FindAndSetSelectedWindow(MotionDetectionWindow windowToSelect)
        {
            // Matches by reference. If no entry holds this view, the selection stays as it was.
            foreach (MotionDetectionWindowDO window in this.MotionDetectionConfiguration.MotionDetectionWindows)
            {
                if (window.Window == windowToSelect)
                {
                    this.SetSelectedWindow(window);
                    return;
                }
            }
        }

        /// <summary>
        /// Add a window to MotionDetectionWindows and adds that as <c>SelectedWindow</c>.
        /// </summary>
        public void AddWindow()
        {
            // Ensure valid configuration...
            if (this.MotionDetectionConfiguration == null)
            {
                // A missing configuration is created here, so AddWindow also works on a control
                // that has not been given one.
                this.MotionDetectionConfiguration = new Vmd1ConfigurationDO();
            }
            // Configuration doesn't contain a member, so add this logic here.
            MotionDetectionWindow window = new MotionDetectionWindow();
            MotionDetectionWindowDO newMotionDetectionWindow = new MotionDetectionWindowDO();
            newMotionDetectionWindow.Name = "DefaultWindow";
            newMotionDetectionWindow.Group = null;
            newMotionDetectionWindow.Window = window;
            // The new window starts 200 device-independent pixels square, stored as a fraction of
            // the control. At ActualWidth 800 this gives WindowWidth 0.25. On a control not yet
            // laid out, ActualWidth is 0 and the division yields infinity.
            newMotionDetectionWindow.WindowHeight = 200 / this.ActualHeight;
            newMotionDetectionWindow.WindowWidth = 200 / this.ActualWidth;
            // X and Y are the window's centre, because ArrangeOverride subtracts half the size, so
            // 0.5 places it in the middle of the view.
            newMotionDetectionWindow.Y = 0.5;
            newMotionDetectionWindow.X = 0.5;
            // Without this handler, clicks on the window would neither select it nor start a drag.
            newMotionDetectionWindow.Window.MouseLeftButtonDown += new MouseButtonEventHandler(this.Item_MouseLeftButtonDown);

            // The window is added before it is selected, so UpdateZOrder finds it. Being last
            // already, it is not moved.
            this.MotionDetectionConfiguration.MotionDetectionWindows.Add(newMotionDetectionWindow);
            this.SetSelectedWindow(newMotionDetectionWindow);
            // Set default control values.
            this.SelectedWindow.ObjectSize = MotionDetectionControl.PredefinedSettingsModerate[0];
            this.SelectedWindow.History = MotionDetectionControl.PredefinedSettingsModerate[1];
            this.SelectedWindow.Sensitivity = MotionDetectionControl.PredefinedSettingsModerate[2];
            // Forces the item container to be generated, so the window is in the visual tree.
            // GetAdornerLayer returns null for an element that has no adorner layer above it.
            this.UpdateLayout();

            ResizingAdorner resizingAdorner = new ResizingAdorner(window);
            AdornerLayer layer = AdornerLayer.GetAdornerLayer(window);
            layer.Add(resizingAdorner);
            // The adorner is linked back to this control, not to the dialog.
            resizingAdorner.ParentDialog = this;
            newMotionDetectionWindow.ResizingAdorner = resizingAdorner;
            // Applies the current ViewAllWindows setting to the new window as well.
            UpdateWindowsVisibility();
        }

        /// <summary>
        /// Removes the <c>SelectedWindow</c> from MotionDetectionWindows
        /// </summary>
        public void RemoveWindow()
        {
            // Requires a selected window and a ParentDialog.
            this.MotionDetectionConfiguration.MotionDetectionWindows.Remove(this.SelectedWindow);
            this.SelectedWindow.Window.MouseLeftButtonDown += new MouseButtonEventHandler(this.Item_MouseLeftButtonDown);
            // After removal the first remaining window becomes selected, or nothing is selected if
            // the collection is now empty.
            this.SelectFirstWindowInCollection();
            this.ParentDialog.UpdateRadioButtons();
        }

        /// <summary>
        /// Iterates trough the collection of <c>MotionDetectionWindows</c> and gives a 
        /// <c>ContentPresenter</c> visibility depending on <c>ViewAllWindows</c> and 
        /// wether the MDW is selected or not.
        /// </summary>
        public void UpdateWindowsVisibility()
        {
            // Every window must already have its Window and ResizingAdorner set. A null or empty
            // configuration only refreshes the graph.
            if (this.MotionDetectionConfiguration != null && this.MotionDetectionConfiguration.MotionDetectionWindows != null && this.MotionDetectionConfiguration.MotionDetectionWindows.Count > 0)
            {
                if (this.ViewAllWindows == true)
                {
                    // Show all.
                    foreach (MotionDetectionWindowDO mdw in this.MotionDetectionConfiguration.MotionDetectionWindows)
                    {
                        mdw.Window.Visibility = Visibility.Visible;
                        mdw.ResizingAdorner.Visibility = Visibility.Visible;
                    }
                }
                else
                {
                    // Show selected only.
                    foreach (MotionDetectionWindowDO mdw in this.MotionDetectionConfiguration.MotionDetectionWindows)
                    {
                        // Hides every window first, then shows the selected one again. With no
                        // selection, all windows stay hidden.
                        mdw.Window.Visibility = Visibility.Hidden;
                        mdw.ResizingAdorner.Visibility = Visibility.Hidden;
                    }
                    if (this.SelectedWindow != null)
                    {
                        this.SelectedWindow.Window.Visibility = Visibility.Visible;
                        this.SelectedWindow.ResizingAdorner.Visibility = Visibility.Visible;
                    }
                }
            }
            // Runs even when there was nothing to show, so the graph always follows the current
            // selection.
            this.UpdateActivityGraph();
        }

        /// <summary>
        /// Sets visibility to Visibility.Visible for all <c>ContentPresenter</c> in the MotionDetectionConfiguration.
        /// </summary>
        public void ShowAllWindows()
        {
            this.UpdateLayout();

            if (this.MotionDetectionConfiguration != null && this.MotionDetectionConfiguration.MotionDetectionWindows != null && this.MotionDetectionConfiguration.MotionDetectionWindows.Count > 0)
            {
                foreach (MotionDetectionWindowDO mdw in this.MotionDetectionConfiguration.MotionDetectionWindows)
                {
                    mdw.Window.Visibility = Visibility.Visible;
                    mdw.ResizingAdorner.Visibility = Visibility.Visible;
                }
            }
            this.UpdateActivityGraph();
        }

        /// <summary>
        /// Sets visibility to Visibility.Hidden for all <c>ContentPresenter</c> in the MotionDetectionConfiguration.
        /// </summary>
        public void HideAllWindows()
        {
            if (this.MotionDetectionConfiguration != null && this.MotionDetectionConfiguration.MotionDetectionWindows != null && this.MotionDetectionConfiguration.MotionDetectionWindows.Count > 0)
            {
                foreach (MotionDetectionWindowDO mdw in this.MotionDetectionConfiguration.MotionDetectionWindows)
                {
                    // Null checks are needed because this also runs on visibility changes, when
                    // some windows may not have their view or adorner created yet.
                    if (mdw.Window != null)
                        mdw.Window.Visibility = Visibility.Hidden;
                    if (mdw.ResizingAdorner != null)
                        mdw.ResizingAdorner.Visibility = Visibility.Hidden;
                }
            }
            this.UpdateActivityGraph();
        }

        /// <summary>
        /// Makes windows based on the configuration, and adds the new windows to the visual tree.
        /// </summary>
        public void DrawAllWindows()
        {
            // The visibility binding is stored and the control is made visible while the windows
            // are created and adorned; the binding is restored afterwards.
            Binding binding = BindingOperations.GetBinding(this, UIElement.VisibilityProperty);
            // Setting a local value replaces the binding, which is why the binding is put back at
            // the end. Making the control visible also raises IsVisibleChanged.
            this.Visibility = Visibility.Visible;

            // Requires a configuration. Every entry gets a new view, and any earlier view is
            // dropped.
            foreach (MotionDetectionWindowDO mdw in this.MotionDetectionConfiguration.MotionDetectionWindows)
            {
                mdw.Window = new MotionDetectionWindow();
                mdw.Window.MouseLeftButtonDown += new MouseButtonEventHandler(this.Item_MouseLeftButtonDown);
            }
            // Item containers and the adorner layer only exist after layout, so this must come
            // between the two loops.
            this.UpdateLayout();

            foreach (MotionDetectionWindowDO mdw in this.MotionDetectionConfiguration.MotionDetectionWindows)
            {
                ResizingAdorner resizingAdorner = new ResizingAdorner(mdw.Window);
                AdornerLayer layer = AdornerLayer.GetAdornerLayer(mdw.Window);
                layer.Add(resizingAdorner);
                resizingAdorner.ParentDialog = this;
                mdw.ResizingAdorner = resizingAdorner;
            }
            // After a redraw the first window is always selected.
            this.SelectFirstWindowInCollection();
            this.UpdateWindowsVisibility();
            // Restoring the binding brings back the bound visibility, which may hide the control
            // again and raise IsVisibleChanged once more.
            BindingOperations.SetBinding(this, UIElement.VisibilityProperty, binding);            
            return;
        }

        /// <summary>
        /// Asks the parent dialog to update its activity graph when <c>IsUpdateActivityGraph</c> is set.
        /// </summary>
        public void UpdateActivityGraph()
        {
            // When the flag is set, ParentDialog must be set as well.
            if (this.IsUpdateActivityGraph == true)
            {
                this.ParentDialog.UpdateActivityGraph();
            }
        }

        /// <summary>
        /// Sets some predefined values that is suitable for high sensitivity.
        /// </summary>
        public void SetPredefinedValueHigh()
        {
            // Requires a selected window. The other three preset methods share this rule.
            this.SelectedWindow.ObjectSize = MotionDetectionControl.PredefinedSettingsHigh[0];
            this.SelectedWindow.History = MotionDetectionControl.PredefinedSettingsHigh[1];
            this.SelectedWindow.Sensitivity = MotionDetectionControl.PredefinedSettingsHigh[2];

            this.UpdateActivityGraph();
        }

        /// <summary>
        /// Sets some predefined values that is suitable for moderate sensitivity.
        /// </summary>
        public void SetPredefinedValueModerate()
        {
            this.SelectedWindow.ObjectSize = MotionDetectionControl.PredefinedSettingsModerate[0];
            this.SelectedWindow.History = MotionDetectionControl.PredefinedSettingsModerate[1];
            this.SelectedWindow.Sensitivity = MotionDetectionControl.PredefinedSettingsModerate[2];

            this.UpdateActivityGraph();
        }

        /// <summary>
        /// Sets some predefined values that is suitable for low sensitivity.
        /// </summary>
        public void SetPredefinedValueLow()
        {
            this.SelectedWindow.ObjectSize = MotionDetectionControl.PredefinedSettingsLow[0];
            this.SelectedWindow.History = MotionDetectionControl.PredefinedSettingsLow[1];
            this.SelectedWindow.Sensitivity = MotionDetectionControl.PredefinedSettingsLow[2];

            this.UpdateActivityGraph();
        }

        /// <summary>
        /// Sets some predefined values that is suitable for very high sensitivity.
        /// </summary>
        public void SetPredefinedValueVeryHigh()
        {
            this.SelectedWindow.ObjectSize = MotionDetectionControl.PredefinedSettingsVeryHigh[0];
            this.SelectedWindow.History = MotionDetectionControl.PredefinedSettingsVeryHigh[1];
            this.SelectedWindow.Sensitivity = MotionDetectionControl.PredefinedSettingsVeryHigh[2];

            this.UpdateActivityGraph();
        }

        /// <summary>
        /// Measures this <c>Control</c> and returns the available size.
        /// </summary>
        /// <param name="availableSize">the available size.</param>
        /// <returns>the available size.</returns>
        protected override Size MeasureOverride(Size availableSize)
        {
            // The grid is measured with the full available size because its DesiredSize is the
            // reference area that ArrangeOverride uses.
            MainGrid.Measure(new Size(availableSize.Width, availableSize.Height));
            return base.MeasureOverride(availableSize);
        }

        /// <summary>
        /// Arranges the <c>MotionDetectionWindows</c> to their desired positions.
        /// </summary>
        /// <param name="finalSize">the final size.</param>
        /// <returns>the arranged size.</returns>
        protected override Size ArrangeOverride(Size finalSize)
        {
            if (this.MotionDetectionConfiguration == null || this.MotionDetectionConfiguration.MotionDetectionWindows == null)
            {
                return base.ArrangeOverride(finalSize);
            }

            // Positions are scaled by the grid's desired size, not by finalSize.
            var width = this.MainGrid.DesiredSize.Width;
            var height = this.MainGrid.DesiredSize.Height;

            foreach (MotionDetectionWindowDO motionDetectionWindow in this.MotionDetectionConfiguration.MotionDetectionWindows)
            {
                // Stops at the first window without a view. That window and any after it keep
                // their previous positions until DrawAllWindows has run.
                if (motionDetectionWindow.Window == null)
                {
                    return base.ArrangeOverride(finalSize);
                }

                Point returnPoint = new Point();

                // Converts the stored centre to a top-left corner. Example: width 800, X 0.5,
                // WindowWidth 0.25 gives 400 - 100 = 300.
                returnPoint.X = (motionDetectionWindow.X * width) - ((motionDetectionWindow.WindowWidth * width) / 2);
                returnPoint.Y = (motionDetectionWindow.Y * height) - ((motionDetectionWindow.WindowHeight * height) / 2);

                // The furthest left or top position that keeps the window fully inside the view.
                // With the example above and X 0.95, 760 - 100 = 660 is clamped to 800 - 200 =
                // 600. A window larger than the view is pinned to 0.
                var tempPoint = new Point(
                        width - (motionDetectionWindow.WindowWidth * width),
                        height - (motionDetectionWindow.WindowHeight * height));

                Canvas.SetLeft(motionDetectionWindow.Window, Math.Max(0, Math.Min(returnPoint.X, tempPoint.X)));
                Canvas.SetTop(motionDetectionWindow.Window, Math.Max(0, Math.Min(returnPoint.Y, tempPoint.Y)));
            }

            return base.ArrangeOverride(finalSize);
        }

        /// <summary>
        /// Visibility changed event. Shows the windows when visible, hides them otherwise.
        /// </summary>
        /// <param name="sender">the <c>UserControl</c UserControl></param>
        /// <param name="e">the <c>DependencyPropertyChangedEventArgs</c>.</param>
        private void UserControl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Checks the control's own Visibility, not e.NewValue. Showing is deferred to
            // ApplicationIdle so it runs after pending layout and rendering.
            if (this.Visibility == Visibility.Visible)
            {
                this.Dispatcher.BeginInvoke(DispatcherPriority.ApplicationIdle, new ThreadStart(PerformUpdate));
            }
            else
            {
                // Adorners are drawn in an adorner layer above this control, so they are hidden
                // explicitly together with the windows.
                HideAllWindows();
            }
        }

        /// <summary>
        /// Called when the selectedWindow has changed, updates the activity graph.
        /// </summary>
        /// <param name="d">The motion detection control.</param>
        /// <param name="e"><c>DependencyPropertyChangedEventArgs</c>.</param>
        private static void OnSelectedWindowChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Runs on every change of SelectedWindow, including a change to null.
            MotionDetectionControl mdc = d as MotionDetectionControl;
            if (mdc != null)
            {
                mdc.UpdateActivityGraph();
            }
       }

        /// <summary>
        /// When the left mouse button is raised, releases the mouse capture from the <c>selectedWindow</c>.
        /// </summary>
        /// <param name="sender">the <c>UserControl</c UserControl></param>
        /// <param name="e">the <c>MouseButtonEventArgs</c>.</param>
        private void Canvas_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (this.SelectedWindow != null)
            {
                // Releases the capture that Item_MouseLeftButtonDown took, which ends the drag.
                this.SelectedWindow.Window.ReleaseMouseCapture();
            }
            e.Handled = true;

            // The graph is refreshed once, when a drag ends, not on every move.
            this.UpdateActivityGraph();
        }

        /// <summary>
        /// Left mouse button pressed, sets the selected window to null.
        /// </summary>
        /// <param name="sender">the <c>UserControl</c UserControl></param>
        /// <param name="e">the <c>MouseButtonEventArgs</c>.</param>
        private void Canvas_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks on a window are handled before they reach the canvas, so only clicks on empty
            // space clear the selection.
            this.SetSelectedWindow(null);
            e.Handled = true;
        }

        /// <summary>
        /// Handles mouse move, normalizes coordinates between 0 and 1.
        /// </summary>
        /// <param name="sender">the <c>UserControl</c UserControl></param>
        /// <param name="e">the <c>MouseEventArgs</c>.</param>
        private void Canvas_MouseMove(object sender, MouseEventArgs e)
        {
            // The pressed window holds mouse capture, so its moves still bubble here when the
            // pointer leaves it.
            if (e.LeftButton == MouseButtonState.Pressed && this.SelectedWindow != null)
            {
                Point mousePositionRelativeToCanvas = e.GetPosition(this);
                Point mousePositionRelativeToSelectedItem = e.GetPosition(this.SelectedWindow.Window);

                // This is a combination of the x and y changes over the canvas, and the x and y changes over the selected item.
                // By firing in a negative value "* -1" in the .X the direction changed.
                double xOffset = ((this.lastPositionRelativeToCanvas.X - mousePositionRelativeToCanvas.X) * -1) - (this.lastPositionRelativeToSelectedItem.X - mousePositionRelativeToSelectedItem.X);
                // This works out to the canvas delta since the last event plus the pointer's drift
                // from the grab point inside the window. If the window follows exactly and the
                // pointer moved 10 right, xOffset is 10.
                double yOffset = ((this.lastPositionRelativeToCanvas.Y - mousePositionRelativeToCanvas.Y) * -1) - (this.lastPositionRelativeToSelectedItem.Y - mousePositionRelativeToSelectedItem.Y);

                // Clamps the centre so the whole window stays inside. Example: ActualWidth 800 and
                // a window 200 wide allow X in [0.125, 0.875]. This uses the window's DesiredSize
                // in pixels, not WindowWidth.
                double restrictWindowMaxX = this.ActualWidth - (this.SelectedWindow.Window.DesiredSize.Width / 2);
                double restrictWindowMaxY = this.ActualHeight - (this.SelectedWindow.Window.DesiredSize.Height / 2);

                double normalizedX = (this.SelectedWindow.X * this.ActualWidth) + xOffset;
                double normalizedY = (this.SelectedWindow.Y * this.ActualHeight) + yOffset;
                normalizedX = Math.Min(normalizedX, restrictWindowMaxX);
                normalizedY = Math.Min(normalizedY, restrictWindowMaxY);
                normalizedX = Math.Max(normalizedX, this.SelectedWindow.Window.DesiredSize.Width / 2);
                normalizedY = Math.Max(normalizedY, this.SelectedWindow.Window.DesiredSize.Height / 2);
                
                this.SelectedWindow.X = normalizedX / this.ActualWidth;
                this.SelectedWindow.Y = normalizedY / this.ActualHeight;

                // Only the canvas point is advanced here. The item-relative point stays at the
                // grab position recorded on press.
                this.lastPositionRelativeToCanvas.X = mousePositionRelativeToCanvas.X;
                this.lastPositionRelativeToCanvas.Y = mousePositionRelativeToCanvas.Y;
                // Requires a ParentDialog.
                this.ParentDialog.UpdateRadioButtons();
            }
        }

        /// <summary>
        /// Sets the motion detection sample to the newly clicked item in parameter "sender".
        /// This method sets the mouse position for this control and for the selected (sender) control.
        /// </summary>
        /// <param name="sender">the <c>UserControl</c UserControl></param>
        /// <param name="e">the <c>MouseButtonEventArgs</c>.</param>
        private void Item_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Both points are recorded before the selection changes. Sender is a view hooked up in
            // AddWindow or DrawAllWindows.
            Point position = e.GetPosition(this);
            this.lastPositionRelativeToCanvas = new Point(position.X, position.Y);

            position = e.GetPosition((IInputElement)sender);
            this.lastPositionRelativeToSelectedItem = new Point(position.X, position.Y);

            // Null if the sender is not in the configuration, which clears the selection.
            MotionDetectionWindowDO hitItem = this.GetHitItem(sender);
            this.SetSelectedWindow(hitItem);
            (sender as UIElement).CaptureMouse();
            // Marked handled so the canvas handler does not immediately deselect the window.
            e.Handled = true;
        }

        /// <summary>
        /// Selects the first <c>MotionDetectionWindowDO</c> in the configuration.
        /// </summary>
        private void SelectFirstWindowInCollection()
        {
            // Only the configuration is checked for null; its window collection is assumed to
            // exist.
            if (this.MotionDetectionConfiguration != null && this.MotionDetectionConfiguration.MotionDetectionWindows.Count>0)
            {
                this.SetSelectedWindow(this.MotionDetectionConfiguration.MotionDetectionWindows[0]);
            }
            else
            {
                // An empty collection leaves nothing selected.
                this.SelectedWindow = null;
            }
            this.UpdateActivityGraph();
        }
        /// <summary>
        /// Performs an update.
        /// </summary>
        private void PerformUpdate()
        {
            // Shows the windows according to ViewAllWindows.
            this.UpdateLayout();
            UpdateWindowsVisibility();
        }

        /// <summary>
        /// Retrieves the selected window.
        /// </summary>
        /// <param name="sender">the sender.</param>
        /// <returns>the motion detection window.</returns>
        private MotionDetectionWindowDO GetHitItem(object sender)
        {
            // Matched with Equals against each view. Returns null if none matches.
            foreach (MotionDetectionWindowDO window in this.MotionDetectionConfiguration.MotionDetectionWindows)
            {
                if (sender.Equals(window.Window) == true)
                {
                    return window;
                }
            }
            return null;
        }

        /// <summary>
        /// Brings the selected item forward
        /// </summary>
        private void UpdateZOrder()
        {
            // Moves the selection to the end of the collection, since later items are drawn on
            // top. This reorders the configuration's own collection, not just the view.
            if (this.SelectedWindow == null)
            {
                return;
            }

            int selectedWindowIndex = this.MotionDetectionConfiguration.MotionDetectionWindows.IndexOf(this
                .SelectedWindow);
            
            if (selectedWindowIndex == this.MotionDetectionConfiguration.MotionDetectionWindows.Count - 1) {
                return;
            }

            // Example: [A, B, C, D] with B selected runs Move(2, 1) then Move(3, 2), giving [A, C,
            // D, B].
            for (int i = selectedWindowIndex + 1; i < this.MotionDetectionConfiguration.MotionDetectionWindows.Count; ++i)
            {
                this.MotionDetectionConfiguration.MotionDetectionWindows.Move(i, i - 1);
            }
        }
        #endregion public methods
    }
}
