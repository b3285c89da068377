using System;
using System.Reflection;
using System.Windows;
using System.Windows.Input;

namespace Telvonex.UI.Commanding.Interactivity.Triggers
{
    /// <summary>
    /// Runs a command (with its parameter, when it can execute) each time the named event of the element it is
    /// attached to is raised.
    /// </summary>
    public class EventToCommandTrigger : System.Windows.Interactivity.TriggerBase
    {
        public static readonly DependencyProperty CommandProperty = DependencyProperty.Register(
            nameof(Command), typeof(ICommand), typeof(EventToCommandTrigger), new PropertyMetadata(null));

        public static readonly DependencyProperty CommandParameterProperty = DependencyProperty.Register(
            nameof(CommandParameter), typeof(object), typeof(EventToCommandTrigger), new PropertyMetadata(null));

        private EventInfo eventInfo;
        private Delegate handler;

        public string EventName { get; set; }

        public ICommand Command
        {
            get => (ICommand)GetValue(CommandProperty);
            set => SetValue(CommandProperty, value);
        }

        public object CommandParameter
        {
            get => GetValue(CommandParameterProperty);
            set => SetValue(CommandParameterProperty, value);
        }

        protected override void OnAttached()
        {
            eventInfo = AssociatedObject?.GetType().GetEvent(EventName ?? string.Empty);
            if (eventInfo == null)
            {
                return;
            }

            var method = typeof(EventToCommandTrigger).GetMethod(nameof(OnEvent), BindingFlags.NonPublic | BindingFlags.Instance);
            handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, this, method);
            eventInfo.AddEventHandler(AssociatedObject, handler);
        }

        protected override void OnDetaching()
        {
            if (eventInfo != null && handler != null)
            {
                eventInfo.RemoveEventHandler(AssociatedObject, handler);
            }

            eventInfo = null;
            handler = null;
        }

        private void OnEvent(object sender, EventArgs e)
        {
            var command = Command;
            var parameter = CommandParameter;
            if (command != null && command.CanExecute(parameter))
            {
                command.Execute(parameter);
            }

            InvokeActions(e);
        }
    }
}
