/*
 * Opens a tab for building a new map view under a view folder, taken from the parameter when it is
 * a FolderViewFrame and otherwise from the command options. CanExecute requires three things: a
 * folder on a non-empty server, a permission cache for that server that allows editing views, and
 * edit access on the folder itself. Execute checks only that a folder exists, logs the action, and
 * adds the tab to the selected tab's group.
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
using Client.Views.Add.Map;
using Client.Views.Data;

namespace Client.Views.Navigation.Commands
{
   public class AddMapViewCommand : ICommand
   {
      private readonly CommandOptions options;
      private readonly ICacheService cacheService;
      private readonly ITabService tabService;
      private readonly Func<FolderViewFrame, LayoutItem, IAddMapTabViewModel> mapTabProvider;

      public AddMapViewCommand(CommandOptions options, ICacheService cacheService, Func<FolderViewFrame, LayoutItem, IAddMapTabViewModel> mapTabProvider, ITabService tabService)
      {
         this.options = options;
         this.cacheService = cacheService;
         this.mapTabProvider = mapTabProvider;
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
         // ServerId.Empty marks a folder with no server, and no permission lookup is attempted for
         // it.
         if (parent is null || parent.ServerId == ServerId.Empty)
         {
            return false;
         }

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
         Log.Info("ControlEvent - Add map view");

         // No LayoutItem is supplied, so the provider receives null for it.
         var viewModel = mapTabProvider(viewFrame, null);
         tabService.AddTab(viewModel, tabService.SelectedTab.TabGroupId, true);
      }
   }
}
