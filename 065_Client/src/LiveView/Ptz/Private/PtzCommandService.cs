/*
 * Entry point for PTZ requests from the UI, keyed by camera model. Each request first checks that
 * the camera is valid, supports PTZ and may be used by this user. It then looks up or lazily
 * creates the camera's controller and forwards the call. If any check fails or the camera's server
 * is not connected, the request is dropped without error. Controllers are cached and evicted when
 * the camera is deleted from a server's camera cache or its server is being removed. The
 * constructor subscribes to the caches of servers known at start, and to server add and remove
 * events for later ones.
 */
namespace Client.LiveView.Ptz.Private
{
  using System;
  using System.Collections.Generic;
  using System.Diagnostics.CodeAnalysis;
  using System.Linq;
  using System.Windows;
  using Telvonex.ClientCommunication.Servers;
  using Telvonex.Core.DependencyInjection;
  using Telvonex.Core.Logging;
  using Client.Common.Cache;
  using Client.Common.Cameras.Data;
  using Client.Common.Cameras.Process;
  using WindowsClientApi.Video.Ptz;

  [SingleInstance]
  [SuppressMessage("Microsoft.Naming", "CA1721:PropertyNamesShouldNotMatchGetMethods", Justification = "Ignored")]
  internal class PtzCommandService : IPtzCommandService
  {
    private readonly IServerInformationService serverInformationService;
    private readonly ICacheService cacheService;
    /// <summary>
    /// Factory for new controllers, called with the camera's server id and camera id.
    /// </summary>
    private readonly Func<ServerId, int, IPtzClientController> ptzControllerProvider;
    /// <summary>
    /// Every method that reads or writes this dictionary locks on the dictionary itself.
    /// </summary>
    private readonly Dictionary<CameraModel, IPtzClientController> ptzControllerDictionary = new Dictionary<CameraModel, IPtzClientController>();

    public PtzCommandService(
      IServerInformationService serverInformationService,
      ICacheService cacheService,
      Func<ServerId, int, IPtzClientController> ptzControllerProvider)
    {
      this.serverInformationService = serverInformationService;
      this.cacheService = cacheService;
      this.ptzControllerProvider = ptzControllerProvider;

      foreach (ServerId serverId in serverInformationService.GetAllServerIds())
      {
        this.StartListenOnServer(serverId);
      }

      serverInformationService.ServerAdded += this.HandleServerAdded;
      serverInformationService.ServerRemoving += this.HandleServerRemoving;
    }

    /// <summary>
    /// Like every command method below, a null controller means the request is silently ignored.
    /// </summary>
    public void Move(CameraModel camera, Direction direction)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.Move(direction);
      }
    }

    public void Zoom(CameraModel camera, int steps)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.Zoom(steps);
      }
    }

    public void Center(CameraModel camera, Point point, uint imageWidth, uint imageHeight)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.Center(point, imageWidth, imageHeight);
      }
    }

    public void ZoomToArea(CameraModel camera, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.ZoomToArea(centerPoint, zoomFactor, imageWidth, imageHeight);
      }
    }

    public void ContinuousPanAndTilt(CameraModel camera, int panSpeed, int tiltSpeed)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.ContinuousPanAndTilt(panSpeed, tiltSpeed);
      }
    }

    public void ContinuousTraverse(CameraModel camera, int speed)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.ContinuousTraverse(speed);
      }
    }

    public void ContinuousZoom(CameraModel camera, int speed, double duration)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.ContinuousZoom(speed, duration);
      }
    }

    public void ContinuousZoom(CameraModel camera, int speed)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.ContinuousZoom(speed);
      }
    }

    public void ContinuousFocus(CameraModel camera, int speed)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.ContinuousFocus(speed);
      }
    }

    public void GotoPreset(CameraModel camera, string presetName, string presetToken, bool includeAuditLog = true)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.GotoPreset(presetName, presetToken, includeAuditLog);
      }
    }

    public void RefreshPresets(CameraModel camera)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.RefreshPresets();
      }
    }

    public void Focus(CameraModel camera, int steps)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.Focus(steps);
      }
    }

    public void Autofocus(CameraModel camera, OnOff onOff)
    {
      IPtzClientController ptzController = this.GetPtzController(camera);
      if (ptzController != null)
      {
        ptzController.Autofocus(onOff);
      }
    }

    /// <summary>
    /// Checks run in order: valid id, PTZ capability, then user privilege. The first failure is
    /// logged with its reason and the result is false; a null camera or one without an id is logged
    /// as "Invalid camera".
    /// </summary>
    public bool HasPtzAccess(CameraModel camera)
    {
      bool hasPtzAccess = false;
      if (camera != null && camera.Id.HasValue)
      {
        if (camera.Capabilities.HasPtz)
        {
          if (camera.UserPrivileges.HasPtzAccess)
          {
            hasPtzAccess = true;
          }
          else
          {
            Log.Info("User does not have PTZ access to cameraId={0}", camera.Id.Value);
          }
        }
        else
        {
          Log.Info("cameraId={0} does not have PTZ", camera.Id.Value);
        }
      }
      else
      {
        Log.Info("Invalid camera");
      }

      return hasPtzAccess;
    }

    private void HandleServerAdded(object sender, ServersChangedEventArgs e)
    {
      foreach (ServerId serverId in e.ServerIds)
      {
        this.StartListenOnServer(serverId);
      }
    }

    private void HandleServerRemoving(object sender, ServersChangedEventArgs e)
    {
      foreach (ServerId serverId in e.ServerIds)
      {
        this.StopListenOnServer(serverId);
      }
    }

    private void StartListenOnServer(ServerId serverId)
    {
      // Subscribes to this server's camera cache so that camera deletions evict cached
      // controllers.
      Client.Common.ICameraCache cameraCache = this.cacheService.GetCache<Client.Common.ICameraCache>(serverId);
      cameraCache.CameraDeleted += this.CameraDeletedEventHandler;
    }

    private void StopListenOnServer(ServerId serverId)
    {
      Client.Common.ICameraCache cameraCache = this.cacheService.GetCache<Client.Common.ICameraCache>(serverId);
      cameraCache.CameraDeleted -= this.CameraDeletedEventHandler;
      lock (this.ptzControllerDictionary)
      {
        // Keys are copied into a list first, because entries cannot be removed from a dictionary
        // while its keys are being enumerated.
        List<CameraModel> remove = this.ptzControllerDictionary.Keys.Where(camera => camera.ServerId == serverId).ToList();
        foreach (CameraModel removeItem in remove)
        {
          this.ptzControllerDictionary.Remove(removeItem);
        }
      }
    }

    private void CameraDeletedEventHandler(object sender, CamerasDeletedEventArgs e)
    {
      lock (this.ptzControllerDictionary)
      {
        foreach (CameraModel removedCamera in e.Cameras)
        {
          // Remove does nothing for cameras that have no cached controller.
          this.ptzControllerDictionary.Remove(removedCamera);
        }
      }
    }

    private IPtzClientController GetPtzController(CameraModel camera)
    {
      IPtzClientController ptzController = null;
      if (this.HasPtzAccess(camera))
      {
        lock (this.ptzControllerDictionary)
        {
          // A controller is created only if the information service still contains the camera's
          // server; otherwise ptzController stays null.
          if (!this.ptzControllerDictionary.TryGetValue(camera, out ptzController) &&
              this.serverInformationService.Contains(camera.ServerId))
          {
            ptzController = this.ptzControllerProvider(camera.ServerId, camera.Id.Value);
            this.ptzControllerDictionary.Add(camera, ptzController);
          }
        }
      }

      // A cached controller is kept while its server is disconnected, but null is returned, so
      // requests are dropped until the server reconnects.
      return (ptzController != null && ptzController.IsServerConnected) ? ptzController : null;
    }
  }
}
