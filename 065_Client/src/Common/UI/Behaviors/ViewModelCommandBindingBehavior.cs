namespace Client.Common.UI.Behaviors
{
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;

    /// <summary>
    ///     Models a behavior for the an object whose purpose is to route command events up the tree
    ///     allowing a user control in a dll to send commands along to a viewmodel
    /// </summary>
    public class ViewModelCommandBindingBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Read only once, at attach time; changing it afterwards does not change the binding
        /// already added.
        /// </summary>
        public static readonly DependencyProperty RoutedCommandProperty = DependencyProperty.Register(
            "RoutedCommand", typeof(ICommand), typeof(ViewModelCommandBindingBehavior), new PropertyMetadata(null));

        public static readonly DependencyProperty ViewModelCommandProperty = DependencyProperty.Register(
            "ViewModelCommand", typeof(ICommand), typeof(ViewModelCommandBindingBehavior), new PropertyMetadata(null));

        /// <summary>
        /// Defaults to false, so the routed command keeps travelling to outer bindings after this
        /// one runs.
        /// </summary>
        public static readonly DependencyProperty MarkAsHandledProperty = DependencyProperty.Register(
                    "MarkAsHandled", typeof(bool), typeof(ViewModelCommandBindingBehavior), new PropertyMetadata(false));

        /// <summary>
        ///     The handle to the command binding.
        /// </summary>
        private CommandBinding commandBinding;

        /// <summary>
        /// Gets or sets the command to use as a routed command internally to route the command events
        /// </summary>
        /// <remarks>
        ///     The view should initialize this command and bind to it
        /// </remarks>
        public ICommand RoutedCommand
        {
            get
            {
                return (ICommand)this.GetValue(RoutedCommandProperty);
            }

            set
            {
                this.SetValue(RoutedCommandProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the command to execute on the view model
        /// </summary>
        public ICommand ViewModelCommand
        {
            get
            {
                return (ICommand)this.GetValue(ViewModelCommandProperty);
            }

            set
            {
                this.SetValue(ViewModelCommandProperty, value);
            }
        }

		/// <summary>
		/// Gets or sets a value indicating whether to mark the routed command as handled or not.
		/// </summary>
		/// <remarks>
		/// When marked as handled commands will not go any further in the routed command query
		/// </remarks>
		public bool MarkAsHandled
		{
			get
			{
				return (bool)this.GetValue(MarkAsHandledProperty);
			}

			set
			{
				this.SetValue(MarkAsHandledProperty, value);
			}
		}

        /// <summary>
        /// Initializes the ViewModelBindingCommandBehavior object.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();
            // RoutedCommand must be set before attachment, since the binding is built from its
            // value at this moment.
            commandBinding = new CommandBinding(RoutedCommand, Execute, CanExecute);
            this.AssociatedObject.CommandBindings.Add(commandBinding);
        }

        /// <summary>
        /// Releases the resources used by the ViewModelCommandBindingBehavior object.
        /// </summary>
        protected override void Uninitialize()
        {
            // Removed before base cleanup, while the associated element is still available.
            this.AssociatedObject.CommandBindings.Remove(commandBinding);
            base.Uninitialize();
        }

        /// <summary>
        /// Executes the logic for this command, this will be the execution of the corresponding
        /// view model command.
        /// </summary>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Executed routed commands
        /// </param>
        private void Execute(object sender, ExecutedRoutedEventArgs e)
        {
			// With no view model command the event stays unhandled and routing continues to outer
			// bindings.
			if (this.ViewModelCommand == null)
			{
				return;
			}

			// Recorded before execution, so it is logged even if execution throws.
			PageTelemetry.CommandExecuted(this.ViewModelCommand);

            // The routed command parameter is passed through unchanged to the view model command.
            this.ViewModelCommand.Execute(e.Parameter);

            if (this.MarkAsHandled)
            {
				e.Handled = true;
			}
		}

        /// <summary>
        /// Indicates whether this command can execute.
        /// </summary>
        /// <param name="sender">
        /// object that sends data to the event method
        /// </param>
        /// <param name="e">
        /// Executed routed commands
        /// </param>
        private void CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            if (this.ViewModelCommand == null)
            {
                // CanExecute is left at its default false, so the routed command is disabled while
                // no view model command is set.
                return;
            }
            
            e.CanExecute = this.ViewModelCommand.CanExecute(e.Parameter);
        }
    }
}
