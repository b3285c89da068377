/*
 * Opens a tab for building a new grid view under a view folder, using the folder passed as the
 * parameter or else the one from the command options. CanExecute allows this only for a folder
 * tied to a non-empty server, whose cached user permissions allow editing views and which itself
 * grants edit access. Execute only guards against a missing folder and then opens the tab in the
 * group of the currently selected tab.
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
using Client.Views.Add.Grid;
using Client.Views.Data;

namespace Client.Views.Navigation.Commands
{
   public class AddGridViewCommand : ICommand
   {
      private readonly CommandOptions options;
      private readonly ICacheService cacheService;
      private readonly Func<FolderViewFrame, LayoutItem, IAddGridTabViewModel> gridTabProvider;
      private readonly ITabService tabService;

      public AddGridViewCommand(CommandOptions options, ICacheService cacheService, Func<FolderViewFrame, LayoutItem, IAddGridTabViewModel> gridTabProvider, ITabService tabService)
      {
         this.options = options;
         this.cacheService = cacheService;
         this.gridTabProvider = gridTabProvider;
         this.tabService = tabService;
      }

      /// <summary>
      /// Forwarding to CommandManager.RequerySuggested lets WPF re-query CanExecute whenever it
      /// re-evaluates command state.
      /// </summary>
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

         // A null result, meaning no permission cache for that server, disables the command.
         var permissions = cacheService.TryGetCache<IUserPermissionCache>(parent.ServerId); 
         return permissions != null && permissions.Permissions.CanEditViews && parent.HasEditAccess;
      }

      public void Execute(object parameter)
      {
         PageTelemetry.CommandExecuted(this);

         var viewFrame = parameter as FolderViewFrame ?? options.Parent;
         if (viewFrame is null)
         {
            Log.Error("Parent cannot be null");
            return;
         }

         var viewModel = gridTabProvider(viewFrame, null);
         tabService.AddTab(viewModel, tabService.SelectedTab.TabGroupId, true);
      }
   }
}
