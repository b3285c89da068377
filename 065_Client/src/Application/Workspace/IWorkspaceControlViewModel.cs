/*
 * Workspace view model with change notification: automation id, WorkspaceIdentifier, name, an
 * aggregated flag, and the toolbars and flyouts it contributes.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Telvonex.UI.Mvvm;
using Client.Application.ApplicationWindow;
using Client.Common.Flyout;
using Client.Common;

namespace Client.Application.Workspace
{
    public interface IWorkspaceControlViewModel : IViewModelBase, INotifyPropertyChanged
    {
        string AutomationId { get; }

        WorkspaceIdentifier Identifier { get; }

        string Name { get; }

        bool IsAggregated { get; }

        IEnumerable<IToolBarViewModelBase> ToolBars { get; }

        IEnumerable<IFlyoutItemViewModel> Flyouts { get; }
    }
}
