/*
 * Base class that maps workspace view model types to the control that displays them. Derived
 * classes register pairs with AddControl. A lookup matches the view model's exact runtime type, so
 * a subclass of a registered type finds no control.
 */
namespace Client.Application.Workspace.Private
{
    using System;
    using System.Collections.Generic;

    using Telvonex.Core.Contracts;

    public abstract class WorkspaceControlProvider : IWorkspaceControlProvider
    {
        private readonly Dictionary<Type, IWorkspaceControl> workspaceControls = new Dictionary<Type, IWorkspaceControl>();

        public IWorkspaceControl GetWorkspaceControl(IWorkspaceControlViewModel workspaceControlViewModel)
        {
            Parameter.RequiresNotNull(workspaceControlViewModel, nameof(workspaceControlViewModel));

            if (this.workspaceControls.TryGetValue(workspaceControlViewModel.GetType(), out var workspaceControl))
            {
                return workspaceControl;
            }

            // An unregistered view model type ends in the exception built by Asserter, naming the
            // type.
            throw Asserter.FailException("The workspace control view model {0} does not have any corresponding view.", workspaceControlViewModel.GetType().Name);
        }

        protected void AddControl(Type viewModelType, IWorkspaceControl workspaceControl)
        {
            // Dictionary.Add throws ArgumentException for a type already registered, so each view
            // model type can be added only once.
            this.workspaceControls.Add(viewModelType, workspaceControl);
        }
    }
}
