namespace Client.Common.UI.Behaviors
{
    using System;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.ClientCommunication.Prism;
    using Telvonex.UI.Mvvm;
    using Client.LiveView.WorkspaceLiveView.Monitor;

    /// <summary>
    /// Behavior class for dragging items between elements
    /// </summary>
    public class DragBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// The payload handed to the drag operation; when it is null no drag starts.
        /// </summary>
        public static readonly DependencyProperty DataObjectProperty =
            DependencyProperty.Register("DataObject", typeof(object), typeof(DragBehavior));

        /// <summary>
        /// Runs after every drag operation ends, whether or not anything was dropped.
        /// </summary>
        public static readonly DependencyProperty DropCommandProperty =
            DependencyProperty.Register("DropCommand", typeof(ICommand), typeof(DragBehavior));

        private Point mouseDownPosition;

        private IDropViewOnScreenService dropViewOnScreenService;

        private bool isMousePressed;

        /// <summary>
        /// Gets or sets the data object associated with this behavior class
        /// </summary>
        public object DataObject
        {
            get { return this.GetValue(DataObjectProperty); }
            set { this.SetValue(DataObjectProperty, value); }
        }

        /// <summary>
        /// Gets or sets DropCommand.
        /// </summary>
        public ICommand DropCommand
        {
            get { return (ICommand)this.GetValue(DropCommandProperty); }
            set { this.SetValue(DropCommandProperty, value); }
        }

        /// <summary>
        /// Initializes the behavior when it is attached to an element.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            this.AssociatedObject.MouseDown += this.OnMouseDown;
            this.AssociatedObject.MouseMove += this.OnMouseMove;
            this.AssociatedObject.MouseUp += this.OnMouseUp;
            this.AssociatedObject.MouseLeave += this.OnMouseLeave;
            // Resolved once at attach time; the service must be registered before the behavior
            // attaches.
            this.dropViewOnScreenService = ServiceLocator.Get<IDropViewOnScreenService>();
        }

        /// <summary>
        /// Removes event handlers when the behavior is detached from the element.
        /// </summary>
        protected override void Uninitialize()
        {
            base.Uninitialize();

            this.AssociatedObject.MouseDown -= OnMouseDown;
            this.AssociatedObject.MouseMove -= OnMouseMove;
            this.AssociatedObject.MouseUp -= OnMouseUp;
            this.AssociatedObject.MouseLeave -= OnMouseLeave;
        }

        /// <summary>
        /// Fetches the left mouse button position
        /// </summary>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse event args
        /// </param>
        private void OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Only a left press arms the drag; other buttons leave the previous state unchanged.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                return;
            }

            this.isMousePressed = true;
            this.mouseDownPosition = e.GetPosition(this.AssociatedObject);
        }

        /// <summary>
        /// Upon mouse move event we check to see if it exceeds start mouse drag threshold to start the drag event
        /// </summary>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse event args
        /// </param>
        private void OnMouseMove(object sender, MouseEventArgs e)
        {
            if (!this.isMousePressed)
            {
                return;
            }

            Point position = e.GetPosition(this.AssociatedObject);

            double horizontalDragDistance = Math.Abs(position.X - this.mouseDownPosition.X);
            double verticalDragDistance = Math.Abs(position.Y - this.mouseDownPosition.Y);

            // Movement must exceed the system drag threshold on at least one telvonex, for example 5
            // units horizontally when the threshold is 4.
            if (horizontalDragDistance <= SystemParameters.MinimumHorizontalDragDistance && verticalDragDistance <= SystemParameters.MinimumVerticalDragDistance)
            {
                return;
            }

            // Cleared before starting so the moves and leave events raised during the drag do not
            // start a second one.
            this.isMousePressed = false;
            this.DoDragDrop();
        }

        /// <summary>
        /// To prevent to start the drag event on a click without moving the mouse, we set isMousePressed as false
        /// </summary>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse Button Event Args
        /// </param>
        private void OnMouseUp(object sender, MouseButtonEventArgs e)
        {
            this.isMousePressed = false;
        }

        /// <summary>
        /// On a more natural drag event, we set isMousePressed as false when the mouse is not on the application canvas anymore. 
        /// In addition, if the mouse is moved outside the application, we start the drag event
        /// </summary>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Mouse event args
        /// </param>
        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            if (!this.isMousePressed)
            {
                return;
            }

            // Leaving the element with the button still pressed starts the drag at once, even
            // under the threshold.
            this.isMousePressed = false;
            this.DoDragDrop();
        }

        /// <summary>
        /// Begins a drag-and-drop operation by Passing in the associated object and data
        /// </summary>
        private void DoDragDrop()
        {
            if (this.DataObject == null)
            {
                return;
            }

            this.dropViewOnScreenService.ShowDropAreas(this.DataObject);
            // Blocks until the drop finishes or is cancelled, so the drop areas stay visible for
            // the whole drag.
            DragDrop.DoDragDrop(this.AssociatedObject, this.DataObject, DragDropEffects.All);
            this.dropViewOnScreenService.HideDropAreas();

            this.ExecuteDropCommand();
        }

        /// <summary>
        /// Execute the drop command if it is valid
        /// </summary>
        private void ExecuteDropCommand()
        {
            // The command is always called with a null parameter, both for the check and the run.
            if (this.DropCommand != null && this.DropCommand.CanExecute(null))
            {
                this.DropCommand.Execute(null);
            }
        }
    }
}
