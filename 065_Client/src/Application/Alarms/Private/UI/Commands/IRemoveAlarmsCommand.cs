namespace Client.Application.Alarms.Private.UI.Commands
{
    using System;
    using System.Linq;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Telvonex.Core.Logging;
    using Client.Common;

    /// <summary>
    /// What callers use of <see cref="RemoveAlarmsCommand"/>.
    /// </summary>
    public interface IRemoveAlarmsCommand : System.Windows.Input.ICommand
    {

    }
}
