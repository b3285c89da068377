/*
 * Code-behind for a grid of view frames shown in the ListBox named ListBoxViewFrames. It exposes
 * the selected frame, all frames and the selected item's playback and child controls by finding
 * the item's generated ListBoxItem container and the LayoutItemControl inside its data template.
 * Mouse and touch handlers select and focus the item under the pointer, set it to hotspot on a
 * single click or tap, and navigate into it on a double click or tap. Stepping to the next or
 * previous item wraps around the list. The streaming-paused flag is static, so every instance
 * reads and writes one shared value.
 */
namespace Client.LiveView.Views.UI
{
    using System;
    using System.Collections.Generic;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Controls.Primitives;
    using System.Windows.Input;
    using Telvonex.Core.Logging;
    using Client.Common.UI.UIHelpers;
    using Client.LiveView.Views.Data;
    using Client.LiveView.Views.MapItems;
    using Client.LiveView.Views.Private.UI;
    using Client.Recording.WorkspaceRecordings.Playback;

    public partial class GridViewFrameControl : IViewFrameControl
    {
        /// <summary>
        /// Static, so the constructor, InitViewFrame or the IsStreamingPaused setter of any
        /// instance changes the value that every GridViewFrameControl reports.
        /// </summary>
        private static bool isStreamingPaused;

        /// <summary>
        /// One helper per control; OnTouchDown asks it whether the current touch completes a double
        /// tap.
        /// </summary>
        private readonly TouchHelper touchHelper = new TouchHelper();

        public GridViewFrameControl()
        {
            this.InitializeComponent();
            this.ViewHashCode = LayoutItemControl.GetInstanceString(this);
            // Because the flag is shared, creating any new grid control clears a pause set through
            // another instance.
            isStreamingPaused = false;
        }

        public static readonly DependencyProperty GridViewFrameProperty = DependencyProperty.Register("GridViewFrame", typeof(GridViewFrame), typeof(GridViewFrameControl), new PropertyMetadata());

        public static readonly DependencyProperty GridConfigProperty = DependencyProperty.Register("GridConfig", typeof(GridConfigurationViewModel), typeof(GridViewFrameControl), new PropertyMetadata());

        public static readonly DependencyProperty ViewHashCodeProperty = DependencyProperty.Register("ViewHashCode", typeof(string), typeof(GridViewFrameControl));

        public GridViewFrame GridViewFrame
        {
            get { return (GridViewFrame)this.GetValue(GridViewFrameProperty); }
            set { this.SetValue(GridViewFrameProperty, value); }
        }

        public GridConfigurationViewModel GridConfig
        {
            get { return (GridConfigurationViewModel)this.GetValue(GridConfigProperty); }
            set { this.SetValue(GridConfigProperty, value); }
        }

        public string ViewHashCode
        {
            get { return (string)this.GetValue(ViewHashCodeProperty); }
            set { this.SetValue(ViewHashCodeProperty, value); }
        }

        public ViewFrame SelectedViewFrame
        {
            get
            {
                if (this.ListBoxViewFrames.SelectedItem == null)
                {
                    return null;
                }

                // Selected items are expected to be ViewFrameViewModel; any other type throws
                // InvalidCastException here.
                var selectedItem = (ViewFrameViewModel)this.ListBoxViewFrames.SelectedItem;
                return selectedItem.ViewFrame;
            }
        }

        public IList<ViewFrame> AllItems
        {
            get
            {
                IList<ViewFrame> result = new List<ViewFrame>();
                // The foreach casts each item to GridLayoutItem, so an item of another type throws
                // InvalidCastException.
                foreach (GridLayoutItem viewFrameViewModel in this.ListBoxViewFrames.Items)
                {
                    result.Add(viewFrameViewModel.ViewFrame);
                }

                return result;
            }
        }

        public int NumberOfItems
        {
            get
            {
                return this.ListBoxViewFrames.Items.Count;
            }
        }

        public PlaybackViewFrameControl PlaybackViewFrameControl
        {
            get
            {
                // ContainerFromItem gives null when nothing is selected or no container has been
                // generated for the item, and then this property returns null.
                ListBoxItem container = (ListBoxItem)this.ListBoxViewFrames.ItemContainerGenerator.ContainerFromItem(this.ListBoxViewFrames.SelectedItem);
                if (container == null)
                {
                    return null;
                }

                // The LayoutItemControl is looked up inside the container through the template
                // named ViewFrameDataTemplate.
                var viewFrameControlHolder = (LayoutItemControl)DataBindingHelper.GetDataTemplateObject(container, "ViewFrameDataTemplate");
                if (viewFrameControlHolder == null)
                {
                    return null;
                }

                return viewFrameControlHolder.PlaybackViewFrame;
            }
        }

        public bool IsStreamingPaused
        {
            get
            {
                return isStreamingPaused;
            }

            set
            {
                isStreamingPaused = value;
            }
        }

        public IViewFrameControl ChildViewFrameControl
        {
            get
            {
                ListBoxItem container = (ListBoxItem)this.ListBoxViewFrames.ItemContainerGenerator.ContainerFromItem(this.ListBoxViewFrames.SelectedItem);
                if (container == null)
                {
                    return null;
                }

                var viewFrameControlHolder = (LayoutItemControl)DataBindingHelper.GetDataTemplateObject(container, "ViewFrameDataTemplate");
                if (viewFrameControlHolder == null)
                {
                    return null;
                }

                // Same container and template lookup as PlaybackViewFrameControl, but returns the
                // holder's child control instead.
                return viewFrameControlHolder.ChildViewFrameControl;
            }
        }

        public void InitViewFrame()
        {
            // GetLayoutItemControl does not check for a missing container, so every item needs a
            // generated ListBoxItem when this runs.
            foreach (ViewFrameViewModel item in this.ListBoxViewFrames.Items)
            {
                LayoutItemControl control = this.GetLayoutItemControl(item);
                control.InitViewFrame();
            }

            isStreamingPaused = false;
        }

        public void SetSelectedIndexNext()
        {
            // With nothing selected SelectedIndex is -1, so this gives 0; with 3 items and index 2
            // it gives 3, which wraps to 0.
            int newIndex = this.ListBoxViewFrames.SelectedIndex + 1;

            if (newIndex >= this.ListBoxViewFrames.Items.Count)
            {
                newIndex = 0;
            }

            this.ListBoxViewFrames.SelectedIndex = newIndex;
            // Moves keyboard focus to the new selection so focus follows the stepped item.
            this.SetFocusOnSelectedItem();
        }

        public void SetSelectedIndexPrevious()
        {
            // From index 0 this gives -1 and wraps to the last item; with nothing selected it
            // gives -2 and also lands on the last item.
            int newIndex = this.ListBoxViewFrames.SelectedIndex - 1;

            if (newIndex <= -1)
            {
                newIndex = this.ListBoxViewFrames.Items.Count - 1;
            }

            this.ListBoxViewFrames.SelectedIndex = newIndex;
            this.SetFocusOnSelectedItem();
        }

        public void SwitchToSingleView()
        {
            // With no selection there is nothing to open, so the call does nothing.
            if (this.ListBoxViewFrames.SelectedItem == null)
            {
                return;
            }

            var viewFrameViewModel = (IViewFrameViewModel)this.ListBoxViewFrames.SelectedItem;
            viewFrameViewModel.Navigate();
        }

        private LayoutItemControl GetLayoutItemControl(ViewFrameViewModel viewFrameViewModel)
        {
            var listBoxItem = (ListBoxItem)this.ListBoxViewFrames.ItemContainerGenerator.ContainerFromItem(viewFrameViewModel);
            return listBoxItem.FindVisualChild<LayoutItemControl>();
        }

        private void GridViewFrameControl_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded expects a GridViewFrameViewModel as DataContext and copies its ViewFrame into
            // the GridViewFrame dependency property; another type throws InvalidCastException.
            var gridViewFrameViewModel = (GridViewFrameViewModel)this.DataContext;

            this.GridViewFrame = gridViewFrameViewModel.ViewFrame;
        }

        private void GridViewFrameControl_Unloaded(object sender, RoutedEventArgs e)
        {
            Log.Info(this.ViewHashCode + " Unloaded");
        }

        /// <summary>
        /// A preview handler, so it runs before the elements inside the item get the click; it
        /// checks the source, then ClickCount, to choose between selecting, setting hotspot and
        /// navigating.
        /// </summary>
        private void ListBoxItem_PreviewMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (!(sender is ListBoxItem listBoxItem))
            {
                return;
            }

            // When the source is not a FrameworkElement the item is only selected, with no hotspot
            // or navigation.
            if (!(e.OriginalSource is FrameworkElement originalSourceElement))
            {
                listBoxItem.IsSelected = true;
                return;
            }

            // Clicks on or inside a button leave selection alone so the button handles its own
            // click.
            if (IsButton(originalSourceElement))
            {
                return;
            }

            if (!(listBoxItem.DataContext is ViewFrameViewModel viewFrameViewModel))
            {
                Log.Warn("DataContext is not a ViewFrameViewModel.");
                return;
            }

            if (e.ClickCount == 1)
            {
                Log.Info("ControlEvent - Click on GridViewFrame");

                if (!listBoxItem.IsSelected)
                {
                    listBoxItem.IsSelected = true;
                }

                if (!listBoxItem.IsFocused)
                {
                    listBoxItem.Focus();
                }

                viewFrameViewModel.SetToHotspot();
            }
            else if (e.ClickCount == 2)
            {
                Log.Info("ControlEvent - DoubleClick on GridViewFrame");

                // A double click on a map item does not navigate and leaves the event unhandled.
                if (IsMapItem(originalSourceElement))
                {
                    return;
                }

                viewFrameViewModel.Navigate();
                // Marks the double click handled once navigation has started.
                e.Handled = true;
            }
        }

        /// <summary>
        /// Walks up the logical Parent chain until it hits a button or runs out of parents; the
        /// TemplatedParent check also catches parts of a button's template.
        /// </summary>
        private static bool IsButton(FrameworkElement originalSourceElement)
        {
            if (originalSourceElement == null)
            {
                return false;
            }

            if (originalSourceElement is ButtonBase || originalSourceElement.TemplatedParent is ButtonBase)
            {
                return true;
            }

            var parent = originalSourceElement.Parent as FrameworkElement;
            return IsButton(parent);
        }

        /// <summary>
        /// Same upward walk as IsButton, but matches any element whose DataContext is a map item
        /// view model.
        /// </summary>
        private static bool IsMapItem(FrameworkElement originalSourceElement)
        {
            if (originalSourceElement == null)
            {
                return false;
            }

            if (originalSourceElement.DataContext is MapItemViewModelBase)
            {
                return true;
            }

            var parent = originalSourceElement.Parent as FrameworkElement;
            return IsMapItem(parent);
        }

        private void SetFocusOnSelectedItem()
        {
            ListBoxItem container = (ListBoxItem)this.ListBoxViewFrames.ItemContainerGenerator.ContainerFromItem(this.ListBoxViewFrames.SelectedItem);
            // The null-conditional call skips focusing when no container exists for the selected
            // item.
            container?.Focus();
        }

        /// <summary>
        /// Unlike the mouse handler, this selects and focuses before telling a single tap from a
        /// double tap, and it does not skip buttons.
        /// </summary>
        private void OnTouchDown(object sender, TouchEventArgs e)
        {
            if (!(sender is ListBoxItem listBoxItem))
            {
                return;
            }

            if (!(listBoxItem.DataContext is ViewFrameViewModel viewFrameViewModel))
            {
                Log.Warn("DataContext is not a ViewFrameViewModel.");
                return;
            }

            if (!listBoxItem.IsSelected)
            {
                listBoxItem.IsSelected = true;
            }

            if (!listBoxItem.IsFocused)
            {
                listBoxItem.Focus();
            }

            if (!this.touchHelper.IsDoubleTap(listBoxItem, e))
            {
                // A single tap sets the item to hotspot and stops there.
                viewFrameViewModel.SetToHotspot();
                return;
            }

            // If the user has double tapped a CameraViewFrames we don't want to navigate, as the previous newest action is a single tap.
            if (viewFrameViewModel is CameraViewFrameViewModel)
            {
                return;
            }

            viewFrameViewModel.Navigate();
            // Marks the double tap handled after navigating.
            e.Handled = true;
        }
    }
}
