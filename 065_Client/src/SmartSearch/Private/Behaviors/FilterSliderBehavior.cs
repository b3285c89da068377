/*
 * Runs a bound ToggleCommand when the attached element takes mouse capture and again when it gives
 * capture up, so one toggle fires as a drag on the element starts and another as it ends.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using JetBrains.Annotations;

namespace Client.SmartSearch.Private.Behaviors
{
    public class FilterSliderBehavior : BehaviorBase<FrameworkElement>
    {
        public ICommand ToggleCommand
        {
            get { return (ICommand) GetValue(ToggleCommandProperty); }
            set { SetValue(ToggleCommandProperty, value); }
        }

        /// <summary>
        /// Subscribes both capture events; Uninitialize removes the same two handlers, so detaching
        /// leaves no subscription from this behavior on the element.
        /// </summary>
        protected override void Initialize()
        {
            base.Initialize();

            AssociatedObject.GotMouseCapture += OnGotMouseCapture;
            AssociatedObject.LostMouseCapture += OnLostMouseCapture;
        }

        protected override void Uninitialize()
        {
            base.Uninitialize();

            AssociatedObject.GotMouseCapture -= OnGotMouseCapture;
            AssociatedObject.LostMouseCapture -= OnLostMouseCapture;
        }

        /// <summary>
        /// Both handlers pass a null parameter, so the command receives the same call on capture
        /// and on release and cannot tell the two apart by its argument.
        /// </summary>
        private void OnLostMouseCapture([CanBeNull] object sender, [CanBeNull] MouseEventArgs e)
        {
            ToggleCommand.Execute(null);
        }

        private void OnGotMouseCapture([CanBeNull] object sender, [CanBeNull] MouseEventArgs e)
        {
            ToggleCommand.Execute(null);
        }

        /// <summary>
        /// Registered two-way by default with the PropertyChanged trigger, so a binding that gives
        /// no Mode also writes back to its source.
        /// </summary>
        private static readonly DependencyProperty ToggleCommandProperty = DependencyProperty.Register(
            "ToggleCommand",
            typeof(ICommand),
            typeof(FilterSliderBehavior),
            new FrameworkPropertyMetadata
            {
                BindsTwoWayByDefault = true,
                DefaultUpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged
            });
    }
}
