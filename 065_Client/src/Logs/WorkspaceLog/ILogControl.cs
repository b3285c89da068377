namespace Client.Logs.WorkspaceLog
{
    using System;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Telvonex.UI.UIDispatcher;
    using Telvonex.Core.Logging;
    using ServiceLocator = Telvonex.ClientCommunication.Prism.ServiceLocator;

    /// <summary>
    /// What callers use of <see cref="LogControl"/>.
    /// </summary>
    public interface ILogControl : Client.Application.Workspace.IWorkspaceControl
    {

    }
}
