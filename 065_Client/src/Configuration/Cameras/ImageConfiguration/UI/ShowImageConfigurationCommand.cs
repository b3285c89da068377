/*
 * A WPF command that opens the camera list dialog for image configuration, filled from the camera
 * cache of the server currently chosen in the server selection service. It is always executable.
 */
using System;
using System.Windows;
using System.Windows.Input;

using Telvonex.ClientCommunication.Servers;
using Client.Common.Cache;
using Client.Common.Cameras.Process;

namespace Client.Configuration.Cameras.ImageConfiguration.UI
{

  public class ShowImageConfigurationCommand : IShowImageConfigurationCommand
  {
    private readonly Window owner;
    private readonly IServerSelectionService serverSelectionService;
    private readonly ICacheService cacheService;
    private readonly IConfigureImage configureImage;

    public ShowImageConfigurationCommand(Window owner, IServerSelectionService serverSelectionService, ICacheService cacheService, IConfigureImage configureImage)
    {
      this.owner = owner;
      this.serverSelectionService = serverSelectionService;
      this.cacheService = cacheService;
      this.configureImage = configureImage;
    }

    /// <summary>
    /// Forwards handlers to CommandManager.RequerySuggested, so WPF re-queries CanExecute whenever
    /// it re-evaluates its commands.
    /// </summary>
    public event EventHandler CanExecuteChanged
    {
      add { CommandManager.RequerySuggested += value; }
      remove { CommandManager.RequerySuggested -= value; }
    }

    public void Execute(object parameter)
    {
      // The server is read at execution time, so the dialog shows the cameras of whichever server
      // is selected when the command runs.
      var cameraCache = cacheService.GetCache<ICameraCache>(serverSelectionService.SelectedServerId);
      configureImage.OpenImageConfigurationCameraDialog(owner, cameraCache.List);
    }

    public bool CanExecute(object parameter)
    {
      return true;
    }
  }
}
