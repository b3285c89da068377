using System;
using System.Windows;
using System.Windows.Input;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Client.Common.Cache;
using Client.LiveView.WorkspaceLiveView;
using Telvonex.UI.Mvvm;
using Telvonex.Core;
using System.Diagnostics.CodeAnalysis;

namespace Client.Application.ViewNavigation.Private.Commands
{
  /// <summary>
  /// Represents a command that navigates to a view
  /// </summary>
  public abstract class CommandBase : ICommand
  {
    #region Member variables
    
    private readonly CommandOptions commandOptions;    
    private readonly IServerSelectionService serverSelectionService;
    private readonly ICacheService cacheService;
    private readonly ILiveViewRemoteService liveViewRemoteService;

    #endregion Member variables

    #region Constructors

    /// <summary>
    /// Creates a new instance of the <see cref="CommandBase"/> class with the specified parameters.
    /// </summary>    
    /// <param name="commandOptions">Command options</param>
    /// <param name="serverSelectionService">Dependency injection</param>
    /// <param name="cacheService">Dependency injection</param>    
    /// <param name="liveViewRemoteService">Dependency injection</param>    
    /// <param name="viewService">Dependency ijection.</param>
    /// <exception cref="System.ArgumentNullException">
    /// <paramref name="commandOptions"/> is <see langword="null"/>.
    /// </br>-or-</br>
    /// <paramref name="serverSelectionService"/> is <see langword="null"/>.
    /// </br>-or-</br>
    /// <paramref name="cacheService"/> is <see langword="null"/>.
    /// </exception>    
    protected CommandBase(CommandOptions commandOptions, IServerSelectionService serverSelectionService, ICacheService cacheService,                                     
                          ILiveViewRemoteService liveViewRemoteService, IViewService viewService)
    {
      // Only these three arguments are checked, so the live view remote service and the view
      // service may be stored as null and fail later on use.
      Parameter.RequiresNotNull(commandOptions, nameof(commandOptions));      
      Parameter.RequiresNotNull(serverSelectionService, nameof(serverSelectionService));
      Parameter.RequiresNotNull(cacheService, nameof(cacheService));
      
      // The stored options are read on every access to Owner and HostViewModel, so those reflect
      // the options object as it is at that moment.
      this.commandOptions = commandOptions;
      this.serverSelectionService = serverSelectionService;
      this.cacheService = cacheService;      
      // Stored without a null check; derived commands call it only after a dialog is confirmed.
      this.liveViewRemoteService = liveViewRemoteService;
      ViewService = viewService;
    }


    #endregion Constructors


    #region Event Handler

    /// <summary>
    /// Notifies when this command should check whether it can execute
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
      // Forwarding to CommandManager.RequerySuggested makes WPF requery CanExecute on its own
      // input and focus events, so no command raises this event itself. CommandManager holds these
      // handlers weakly, so a subscriber must keep its own reference alive.
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    #endregion Event Handler

    #region Properties

    /// <summary>
    /// Gets a value of <see cref="IViewService"/>.
    /// </summary>
    public IViewService ViewService { get; private set; }

    /// <summary>
    /// Gets the live view remote service used by this command.
    /// </summary>    
    protected ILiveViewRemoteService LiveViewRemoteService => liveViewRemoteService;

    /// <summary>
    /// Gets the owner <see cref="Window"/>.
    /// </summary>        
    protected Window Owner => commandOptions.Owner;
    
    /// <summary>
    /// Gets the host view model.
    /// </summary>
    protected IViewModelBase HostViewModel => commandOptions.HostViewModel;

    /// <summary>
    /// Gets the <see cref="ServerId"/> for the server currently selected.
    /// </summary>        
    protected ServerId SelectedServerId => serverSelectionService.SelectedServerId;

    /// <summary>
    /// Gets the <see cref="ICacheService"/>.
    /// </summary>
    protected ICacheService CacheService => cacheService;

    #endregion Properties


    #region ICommand members

    /// <summary>
    /// Determines if the command can execute
    /// </summary>
    public virtual bool CanExecute(object parameter)
    {
      // Always true here; derived classes narrow it with their own conditions.
      return true;
    }

    /// <summary>
    /// Executes the command
    /// </summary>
    public abstract void Execute(object parameter);

    #endregion ICommand members
  }
}
