/*
 * Hosts one layout item's view frame inside a WPF content control and switches it to a status text
 * once the item is removed. On Loaded the control takes its DataContext as a LayoutItem, stores it
 * in the LayoutItem dependency property and subscribes to Updated. It checks IsRemoved both then
 * and on each update, collapsing the frame content and showing the status text. Unloaded removes
 * the same handler. Frame lookups search the visual children of ViewFrameContentControl on every
 * call, and drops are forwarded to the commands of a ViewFrameViewModel DataContext.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Client.Common.DragAndDrop;
using Client.Common.UI.UIHelpers;
using Client.LiveView.Views.Data;
using Client.Recording.WorkspaceRecordings.Playback;

namespace Client.LiveView.Views.UI
{
    /// <summary>
    /// Interaction logic for LayoutItemControl.xaml
    /// </summary>
    public partial class LayoutItemControl : ContentControl, IViewFrameControl
    {
        /// <summary>Identifies the LayoutItem dependency property.</summary>
        public static readonly DependencyProperty LayoutItemProperty = DependencyProperty.Register("LayoutItem", typeof(LayoutItem), typeof(LayoutItemControl));

        /// <summary>Identifies the SelectedCameraViewFrameControl dependency property.</summary>
        public static readonly DependencyProperty SelectedCameraViewFrameControlProperty = DependencyProperty.Register("SelectedCameraViewFrameControl", typeof(CameraViewFrameControl), typeof(LayoutItemControl));

        /// <summary>
        /// Loads the XAML, which creates the named elements ViewFrameContentControl and
        /// textBlockStatusText that the other members use.
        /// </summary>
        public LayoutItemControl()
        {
            this.InitializeComponent();
        }

        public bool IsStreamingPaused
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Forwards to the inner frame control found by ViewFrameControl and yields null when none
        /// is found; that lookup then also logs a warning.
        /// </summary>
        public IViewFrameControl ChildViewFrameControl
        {
            get
            {
                return ViewFrameControl == null ? null : ViewFrameControl.ChildViewFrameControl;
            }
        }

        /// <summary>
        /// Backed by the dependency property and filled from DataContext in
        /// LayoutItemControl_Loaded; it is null when DataContext is not a LayoutItem.
        /// </summary>
        public LayoutItem LayoutItem
        {
            get
            {
                return (LayoutItem)GetValue(LayoutItemProperty);
            }
            set
            {
                SetValue(LayoutItemProperty, value);
            }
        }

        public CameraViewFrameControl SelectedCameraViewFrameControl
        {
            get
            {
                return (CameraViewFrameControl)GetValue(SelectedCameraViewFrameControlProperty);
            }
            set
            {
                SetValue(SelectedCameraViewFrameControlProperty, value);
            }
        }

        /// <summary>
        /// Not cached: each access walks the visual tree again, so callers that read it twice
        /// search twice and may log the warning twice.
        /// </summary>
        public IViewFrameControl ViewFrameControl
        {
            get
            {
                IViewFrameControl viewFrameControl = ViewFrameContentControl.FindVisualChild<IViewFrameControl>();
                if (viewFrameControl == null)
                {
                    Log.Warn("ViewFrameControl could not be found!");
                }

                return viewFrameControl;
            }
        }

        /// <summary>
        /// Same search as ViewFrameControl but for the playback type, returning null without
        /// logging when no playback frame is present.
        /// </summary>
        internal PlaybackViewFrameControl PlaybackViewFrame
        {
            get
            {
                return ViewFrameContentControl.FindVisualChild<PlaybackViewFrameControl>();
            }
        }

        /// <summary>
        /// Formats the hash code as lowercase hex with invariant culture, e.g. 255 gives "0xff" and
        /// -1 gives "0xffffffff"; a null instance gives null.
        /// </summary>
        public static string GetInstanceString(object instance)
        {
            return instance == null ? null : string.Format(CultureInfo.InvariantCulture, "0x{0:x}", instance.GetHashCode());
        }

        /// <summary>
        /// Does nothing when no frame control is found, apart from the warning logged by the
        /// lookup.
        /// </summary>
        public void InitViewFrame()
        {
            if (ViewFrameControl != null)
            {
                ViewFrameControl.InitViewFrame();
            }
        }

        /// <summary>
        /// Reacts only to removal; nothing in this class makes the frame content visible again
        /// afterwards.
        /// </summary>
        private void LayoutItem_Updated(object sender, EventArgs e)
        {
            if (this.LayoutItem.IsRemoved)
            {
                this.ShowRemovedText();
            }
        }

        /// <summary>
        /// Throws InvalidOperationException when no IViewFrameControl exists in the control's
        /// visual tree; otherwise it hides the frame and shows the status text.
        /// </summary>
        private void ShowRemovedText()
        {
            if (this == null)
            {
                throw new InvalidOperationException();
            }

            var viewFrameControl = DataBindingHelper.FindVisualChild<IViewFrameControl>(this);
            if (viewFrameControl == null)
            {
                throw new InvalidOperationException();
            }

            ViewFrameContentControl.Visibility = Visibility.Collapsed;
            this.textBlockStatusText.Visibility = Visibility.Visible;
        }

        private void LayoutItemControl_Loaded(object sender, RoutedEventArgs e)
        {
            LayoutItem = this.DataContext as LayoutItem;

            LayoutItem layoutItem = this.LayoutItem;
            if (layoutItem != null)
            {
                layoutItem.Updated += new EventHandler<EventArgs>(LayoutItem_Updated);

                // Checked at load because a removal that happened before the subscription raises
                // no Updated call to this handler.
                if (layoutItem.IsRemoved)
                {
                    ShowRemovedText();
                }
            }
        }

        /// <summary>
        /// Hands a view dropped on this frame to its view model as the DropCommandParameters its drop
        /// commands expect: a dragged frame (a tile) to DropViewFrameViewModelCommand, a dragged view
        /// (view navigation) to DropViewCommand. A frame inside a grid takes the drop first; its grid
        /// then swaps or replaces the cells.
        /// </summary>
        private void OnDrop(object sender, DragEventArgs e)
        {
            var viewModel = DataContext as ViewFrameViewModel;
            if (viewModel == null)
            {
                return;
            }

            // The Ctrl state is read at drop time and passed to the command along with the drop
            // point relative to this control.
            var isCtrlKeyPressed = Keyboard.Modifiers.HasFlag(ModifierKeys.Control);
            DropCommandParameters parameters;
            // A dragged frame is checked first, so data offering both formats goes to
            // DropViewFrameViewModelCommand.
            if (e.Data.GetData(typeof(IViewFrameViewModel)) is IViewFrameViewModel viewFrameViewModel)
            {
                parameters = new DropCommandParameters(viewFrameViewModel, e.GetPosition(this), isCtrlKeyPressed);
                viewModel.DropViewFrameViewModelCommand.Execute(parameters);
            }
            else if (e.Data.GetData(typeof(ViewDropData)) is ViewDropData viewDropData)
            {
                parameters = new DropCommandParameters(viewDropData, e.GetPosition(this), isCtrlKeyPressed);
                viewModel.DropViewCommand.Execute(parameters);
            }
            else
            {
                // Other data formats leave e.Handled untouched, so the drop keeps routing to
                // enclosing elements.
                return;
            }

            // If the command leaves IsHandled false, the routed event continues to the enclosing
            // grid.
            e.Handled = parameters.IsHandled;
        }

        private void LayoutItemControl_Unloaded(object sender, RoutedEventArgs e)
        {
            LayoutItem layoutItem = this.LayoutItem;
            if (layoutItem != null)
            {
                // A new delegate for the same method and target compares equal, so this removes
                // the handler added on load.
                layoutItem.Updated -= new EventHandler<EventArgs>(LayoutItem_Updated);
            }
        }
    }
}
