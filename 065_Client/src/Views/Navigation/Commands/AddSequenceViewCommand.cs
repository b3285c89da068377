/*
 * Opens a tab for building a new sequence view under a view folder, chosen from the parameter or,
 * failing that, the command options. Enabling follows the same three checks as the other tab-based
 * add commands: a folder with a non-empty server id, a cached permission set allowing view edits,
 * and edit access on the folder. Execute logs the action as a salvo view, builds the tab view
 * model with no LayoutItem, and adds it to the group of the selected tab.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Client.Common;
using Client.Common.Cache;
using Client.Configuration.Server.UserPermission;
using Client.Properties;
using Client.Tabs;
using Client.Views.Add.Sequence;
using Client.Views.Data;

namespace Client.Views.Navigation.Commands
{
   public class AddSequenceViewCommand : ICommand
   {
      private readonly CommandOptions options;
      private readonly ICacheService cacheService;
      private readonly ITabService tabService;
      private readonly Func<FolderViewFrame, LayoutItem, IAddSequenceTabViewModel> sequenceTabProvider;

      public AddSequenceViewCommand(CommandOptions options, ICacheService cacheService, Func<FolderViewFrame, LayoutItem, IAddSequenceTabViewModel> sequenceTabProvider, ITabService tabService)
      {
         this.options = options;
         this.cacheService = cacheService;
         this.sequenceTabProvider = sequenceTabProvider;
         this.tabService = tabService;
      }

      public event EventHandler CanExecuteChanged
      {
          add { CommandManager.RequerySuggested += value; }
          remove { CommandManager.RequerySuggested -= value; }
      }

      public bool CanExecute(object parameter)
      {
         var parent = parameter as FolderViewFrame ?? options.Parent;
         if (parent is null || parent.ServerId == ServerId.Empty)
         {
            return false;
         }

         var permissions = cacheService.TryGetCache<IUserPermissionCache>(parent.ServerId);
         return permissions != null && permissions.Permissions.CanEditViews && parent.HasEditAccess;
      }

      /// <summary>
      /// Execute repeats none of the permission checks. With a null folder it logs an error and
      /// opens nothing.
      /// </summary>
      public void Execute(object parameter)
      {
         PageTelemetry.CommandExecuted(this);

         var viewFrame = parameter as FolderViewFrame ?? options.Parent;
         if (viewFrame is null)
         {
            Log.Error("Parent cannot be null");
            return;
         }
         Log.Info("ControlEvent - Add salvo view");

         var viewModel = sequenceTabProvider(viewFrame, null);
         tabService.AddTab(viewModel, tabService.SelectedTab.TabGroupId, true);
      }
   }
}
