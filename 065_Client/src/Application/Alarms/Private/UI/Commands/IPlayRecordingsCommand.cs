namespace Client.Application.Alarms.Private.UI.Commands
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Input;
    using Telvonex.UI.Mvvm;
    using Client.Logs;
    using Client.Common;
    using Telvonex.Core.Logging;
    using System.Collections.Generic;

    /// <summary>
    /// What callers use of <see cref="PlayRecordingsCommand"/>.
    /// </summary>
    public interface IPlayRecordingsCommand : System.Windows.Input.ICommand
    {

    }
}
