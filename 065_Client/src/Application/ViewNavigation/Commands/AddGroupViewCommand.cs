/*
 * Adds a group view frame under the current Parent folder after the user confirms a name in
 * GroupViewFrameDialog. Each run gets the dialog view model from the factory and presets it with a
 * unique default group name from Parent and with the add title. A true result creates a
 * GroupViewFrame with the chosen name, marked accessible and editable, and passes it to the base
 * class's AddViewFrameAsync. Focus returns to Owner whatever the result.
 */
using System;
using System.Threading.Tasks;
using System.Windows.Input;

using Telvonex.Core.Logging;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;

using Client.Common.Cache;
using Client.LiveView.Views.Data;
using Client.LiveView.WorkspaceLiveView;
using Client.Configuration.Cameras.ViewSettings;
using Client.Common;
using Client.Properties;

namespace Client.Application.ViewNavigation.Commands
{
    /// <summary>
    /// A command that adds a new group view to client configuration.
    /// </summary>
    public class AddGroupViewCommand : AddViewCommandBase
    {
        private readonly IViewService viewService;
        /// <summary>
        /// Invoked on every execution to get the dialog's view model.
        /// </summary>
        private readonly Func<IGroupViewFrameDialogViewModel> viewModelProvider;

        /// <summary>
        /// Initializes a new instance of the <see cref="AddGroupViewCommand"/> class
        /// </summary>
        public AddGroupViewCommand(
            CommandOptions commandOptions,
            IServerSelectionService serverSelectionService,
            ICacheService cacheService,
            ILiveViewRemoteService liveViewRemoteService,
            IViewService viewService,
            IViewNavigationService viewNavigationService,
            Func<IGroupViewFrameDialogViewModel> viewModelProvider)
            : base(commandOptions, serverSelectionService, cacheService, liveViewRemoteService, viewService, viewNavigationService)
        {
            this.viewService = viewService;
            this.viewModelProvider = viewModelProvider;
        }

        /// <summary>
        /// Executes the command
        /// </summary>
        /// <param name="parameter">A FolderViewFrame to add the new viewframe to</param>
        public override void Execute(object parameter)
        {
            ExecuteAsync().FailOnFaulted();
        }

        private async Task ExecuteAsync()
        {
            PageTelemetry.CommandExecuted(this);
            Log.Info("ControlEvent - Add group view");

            // Without a Parent there is no folder to derive a unique name from, so the command
            // only logs and returns.
            if (Parent == null)
            {
                Log.Error("Parent must be a FolderViewFrame");
                return;
            }

            var viewModel = viewModelProvider.Invoke();
            viewModel.GroupName = Parent.GetUniqueViewFrameName(Resources.Views_New_GroupViewFrameName);
            viewModel.Title = Resources.AddGroupViewCommand_Add_Group;

            var result = viewService.ShowDialog<GroupViewFrameDialog>(Owner, viewModel);

            // Only a true result adds the group; the name used is whatever the user left in
            // GroupName.
            if (result == true)
            {
                var newGroupView = new GroupViewFrame
                {
                    Name = viewModel.GroupName,
                    HasAccess = true,
                    HasEditAccess = true
                };
                await AddViewFrameAsync(newGroupView);
            }
            // Focus is restored to Owner on both the accepted and the cancelled path.
            Keyboard.Focus(Owner);
            Owner.Focus();
        }
    }
}
