namespace Client.Application.Alarms.Private.UI.Commands
{
    using Telvonex.Core.Logging;
    using Telvonex.UI.Mvvm;
    using Client.Application.Alarms.Private.Process;
    using Client.Common;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;

    /// <summary>
    /// What callers use of <see cref="AlarmProcedureCommand"/>.
    /// </summary>
    public interface IAlarmProcedureCommand : System.Windows.Input.ICommand
    {

    }
}
