/*
 * Common base for the view navigation commands, holding the shared cache and view services plus
 * the options that supply the host view model and target folder. Derived commands override
 * Execute. They may also override CanExecute, which otherwise always returns true.
 */
using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.Core.Contracts;
using Telvonex.UI.Mvvm;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Views.Data;
using WindowsClientApi.Services.Views;

namespace Client.Views.Navigation.Commands
{
   public abstract class CommandBase : ICommand
   {
      private readonly CommandOptions commandOptions;
      protected CommandBase(CommandOptions commandOptions, IViewCacheService viewCache, ICameraCacheService cameraCache, IViewFacade viewFacade, IViewService viewService, ICacheService cacheService)
      {
         // The options are required; the services are stored without checks.
         Parameter.RequiresNotNull(commandOptions);
         this.commandOptions = commandOptions;

         ViewCache = viewCache;
         CameraCache = cameraCache;
         ViewFacade = viewFacade;
         ViewService = viewService;
         CacheService = cacheService;
      }

      public event EventHandler CanExecuteChanged
      {
          add { CommandManager.RequerySuggested += value; }
          remove { CommandManager.RequerySuggested -= value; }
      }
      public IViewService ViewService { get; }
      public ICacheService CacheService { get; }
      public IViewCacheService ViewCache { get; }
      public ICameraCacheService CameraCache { get; }
      protected IViewFacade ViewFacade { get; }
      /// <summary>
      /// Resolved on each read: the window owning the host view, else the application's main
      /// window, or null if neither exists.
      /// </summary>
      protected Window Owner => HostViewModel?.View?.FindOwner() ?? System.Windows.Application.Current?.MainWindow;
      protected IViewModelBase HostViewModel => commandOptions.HostViewModel;
      /// <summary>
      /// Reads through to the options each time, so it follows the current folder.
      /// </summary>
      protected FolderViewFrame Parent => commandOptions.Parent;

      public virtual bool CanExecute(object parameter) => true;

      public abstract void Execute(object parameter);
   }
}
