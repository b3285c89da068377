namespace Client.Application.Alarms.Private.UI.Commands
{
    using System;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Telvonex.Core.Logging;
    using Client.Common;

    /// <summary>
    /// What callers use of <see cref="AcknowledgeAlarmsCommand"/>.
    /// </summary>
    public interface IAcknowledgeAlarmsCommand : System.Windows.Input.ICommand
    {

    }
}
