using System;
using System.Reflection;

namespace Telvonex.UI.Mvvm
{
    /// <summary>
    /// A command ran: the target and method of the delegate it executed.
    /// </summary>
    public class CommandExecutedEventArgs : EventArgs
    {
        public CommandExecutedEventArgs(object target, MethodInfo method)
        {
            Target = target;
            Method = method;
        }

        public object Target { get; }

        public MethodInfo Method { get; }
    }
}
