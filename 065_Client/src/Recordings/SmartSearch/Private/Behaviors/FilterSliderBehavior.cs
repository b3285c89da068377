/*
 * Runs a bound toggle command whenever the attached element gains or loses mouse capture. A press
 * or drag on the element therefore runs the command once when it starts and once more when it
 * ends. The handlers are attached in Initialize and removed in Uninitialize.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.Recordings.SmartSearch.Private.Behaviors
{
    public class FilterSliderBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// The binding is two-way by default and updates on PropertyChanged, so XAML needs no
        /// explicit mode.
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

        public ICommand ToggleCommand
        {
            get => (ICommand)GetValue(ToggleCommandProperty);
            set => SetValue(ToggleCommandProperty, value);
        }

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
        /// Execute is called with a null parameter, so the command must be bound before capture can
        /// change.
        /// </summary>
        private void OnLostMouseCapture(object sender, MouseEventArgs e)
        {
            ToggleCommand.Execute(null);
        }

        private void OnGotMouseCapture(object sender, MouseEventArgs e)
        {
            ToggleCommand.Execute(null);
        }
    }
}
