/*
 * Wizard page that maps each camera view of the old device to one of the new device's camera
 * views. ApplyWizardDataToPageAsync loads both camera lists from the cache and validates them. If
 * the counts differ or a view has no VideoView, it records ErrorVideoView and skips the page.
 * Otherwise it orders the old views by token, aligns the new views to them, and builds one row per
 * old view with a preselected new view. Every row shares one duplication callback, and any clash
 * blocks Next. AppendToWizardData writes the outcome and the chosen id pairs into the shared
 * state, where the result page reads Result.
 */
using Client.Application.LogOn;
using Telvonex.ClientCommunication.Servers;
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Application.LogOn.Services;
using Client.Common.Cache;
using Client.Common.Cache.Cameras;
using Client.Common.Cameras.Data;
using Client.Common.Snapshots;
using Client.Common.Telemetering;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Common.UI.Controls.CustomToolTip.Private;
using Client.Common.UI.Wizard;
using Client.Management.DeviceManagement.List.DeviceList;
using Client.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using WindowsClientApi.Common;


namespace Client.Management.DeviceManagement.Replace
{
  internal class ReplaceCameraViewSelectionViewModel : WizardPageViewModelBase<ReplaceWizardState>, IReplaceCameraViewSelectionViewModel
  {
    private readonly ICameraCacheService cameraCacheService;
    private readonly IServerInformationService serverInformationService;
    private readonly IPosterFrameService posterFrameService;
    private readonly IServerStatusService serverStatusService;
    private readonly ICacheService cacheService;
    /// <summary>
    /// One delegate instance, created in the constructor and handed to every row, so that a change
    /// in any row re-checks all of them.
    /// </summary>
    private readonly Action checkDuplication;
    /// <summary>
    /// Starts as Unknown, is set by ApplyWizardDataToPageAsync, and is copied into the state by
    /// AppendToWizardData.
    /// </summary>
    private ReplaceDeviceResult result = ReplaceDeviceResult.Unknown;

    public ReplaceCameraViewSelectionViewModel(ICameraCacheService cameraCacheService, IServerInformationService serverInformationService, IPosterFrameService posterFrameService,
      IServerStatusService serverStatusService, ICacheService cacheService)
    {
      this.cameraCacheService = cameraCacheService;
      this.serverInformationService = serverInformationService;
      this.posterFrameService = posterFrameService;
      this.serverStatusService = serverStatusService;
      this.cacheService = cacheService;
      this.CameraViewsToReplace = new ConcurrentObservableCollection<ReplaceCameraViewOptionViewModel>();
      this.checkDuplication = new Action(this.CheckIfDuplicationOccurs);
    }

    public override string Title {
      get { return Resources.ReplaceDeviceDeviceSelection_DialogTitle; }
    }

    public override string TelemetryName {
      get { return UserInteractionTelemetryResources.ReplaceDeviceMultiViews; }
    }

    public override WizardNextButtonText NextButtonText {
      get { return WizardNextButtonText.Finish; }
    }

    /// <summary>
    /// Next stays blocked while any row is flagged as a duplicate.
    /// </summary>
    public override bool CanNavigateToNext {
      get { return !this.IsAnyDuplication(); }
    }

    public bool IsDuplication {
      get { return base.Get<bool>(nameof (IsDuplication)); }
      set { base.Set(value, nameof (IsDuplication)); }
    }

    public ReplaceCameraViewOptionViewModel FirstCameraView {
      get { return base.Get<ReplaceCameraViewOptionViewModel>(nameof (FirstCameraView)); }
      set { base.Set(value, nameof (FirstCameraView)); }
    }

    public ConcurrentObservableCollection<ReplaceCameraViewOptionViewModel> CameraViewsToReplace {
      get { return base.Get<ConcurrentObservableCollection<ReplaceCameraViewOptionViewModel>>(nameof (CameraViewsToReplace)); }
      set { base.Set(value, nameof (CameraViewsToReplace)); }
    }

    public override Task ApplyWizardDataToPageAsync(ReplaceWizardState wizardState, WizardDirection direction)
    {
      var oldCameras = this.cameraCacheService.FindCamerasForDevice(new Client.Common.DeviceId(wizardState.OldDevice.DeviceId.Id, new ServerId((Guid)wizardState.OldDevice.ServerId)));
      var newCameras = this.cameraCacheService.FindCamerasForDevice(new Client.Common.DeviceId(wizardState.NewDevice.DeviceId.Id, new ServerId((Guid)wizardState.NewDevice.ServerId)));
      // On failure the page records ErrorVideoView, marks itself skipped and returns without
      // building rows.
      if(!this.IsValidVideoView(oldCameras, newCameras))
      {
        this.result = ReplaceDeviceResult.ErrorVideoView;
        this.IsSkipped = true;
        return Task.CompletedTask;
      }
      // Rows are shown in token order; the new list is then aligned to this order position by
      // position.
      oldCameras = oldCameras.OrderBy(c => c.VideoView.Token).ToList();
      newCameras = this.SortCameraModelsByToken(oldCameras, newCameras);
      var replaceViews = new List<ReplaceCameraViewOptionViewModel>();
      var remainingNewCameras = newCameras.ToList();
      foreach (var oldCamera in oldCameras)
      {
        // Each row preselects the next aligned new view. For old tokens A,B,C and aligned new
        // views A,B,X, the rows are A→A, B→B and C→X. NullCamera is used only if the list runs
        // out.
        var selectedCamera = !remainingNewCameras.IsEmpty() ? remainingNewCameras.FirstOrDefault() : CameraModel.NullCamera;
        if (!remainingNewCameras.IsEmpty())
          remainingNewCameras.RemoveAt(0);
        // Each row gets its own copy of the full new list as options, and a factory that builds a
        // camera tooltip model on demand.
        replaceViews.Add(new ReplaceCameraViewOptionViewModel(oldCamera, newCameras.ToList(), wizardState.OldDevice, wizardState.NewDevice, selectedCamera, this.checkDuplication,
          camera => new CameraToolTipViewModel(camera, this.posterFrameService, this.serverStatusService, this.serverInformationService, this.cacheService, null)));
      }
      this.CameraViewsToReplace.Clear();
      this.CameraViewsToReplace.AddRange(replaceViews);
      // With exactly one row the page is marked skipped, but the row, the duplicate check and the
      // Successful result below are still set.
      if (replaceViews.Count == 1)
        this.IsSkipped = true;
      this.FirstCameraView = this.CameraViewsToReplace.FirstOrDefault();
      // The preselection can already clash: with old tokens A,A and new A,B, both old views match
      // the same new A view. Both rows are flagged until the user changes one of them.
      this.CheckIfDuplicationOccurs();
      this.result = ReplaceDeviceResult.Successful;
      return Task.CompletedTask;
    }

    public override void AppendToWizardData(ReplaceWizardState wizardState, WizardDirection direction)
    {
      // The result page shows success only when this is Successful.
      wizardState.Result = this.result;
      // Both ids of every pair are built with the old device's server id.
      var serverId = wizardState.OldDevice.ServerId;
      wizardState.SelectedCameraViews = new List<ReplaceCameraViewSelectionInfo>();
      foreach (var selectedCameraView in this.CameraViewsToReplace)
        wizardState.SelectedCameraViews.Add(new ReplaceCameraViewSelectionInfo(new IdDto((Guid)serverId, selectedCameraView.OldCameraView.Id.Value), new IdDto((Guid)serverId, selectedCameraView.SelectedNewCameraView.Id.Value)));
    }

    /// <summary>
    /// A row is flagged when at least one other row has the same selected new view, which is what
    /// Skip(1).Any() on the matches including itself tests. For selections X,X,Y the first two rows
    /// are flagged and the third is not. Equality is whatever == means for CameraModel.
    /// </summary>
    private void CheckIfDuplicationOccurs()
    {
      foreach (var cameraView in this.CameraViewsToReplace)
        cameraView.IsDuplicate = this.CameraViewsToReplace.Where(cw => cw.SelectedNewCameraView == cameraView.SelectedNewCameraView).Skip(1).Any();
      this.IsDuplication = this.IsAnyDuplication();
    }

    /// <summary>
    /// Reads only the flags, so the answer is current only after CheckIfDuplicationOccurs has run.
    /// </summary>
    private bool IsAnyDuplication()
    {
      return this.CameraViewsToReplace.Any(cw => cw.IsDuplicate);
    }

    /// <summary>
    /// Returns one new view per old view, in the old order, so that index i pairs with old view i.
    /// New views whose token no old view has are queued as spares. Each old view takes the first
    /// new view with the same token, so old views that share a token all get that same new view.
    /// </summary>
    private IReadOnlyList<CameraModel> SortCameraModelsByToken(IReadOnlyList<CameraModel> oldCameras, IReadOnlyList<CameraModel> newCameras)
    {
      List<CameraModel> sortedNewCameras = new List<CameraModel>();
      Queue<CameraModel> excessCameras = new Queue<CameraModel>();

      foreach (var newCamera in newCameras)
      {
        if (oldCameras.All(c => c.VideoView.Token != newCamera.VideoView.Token))
        {
          excessCameras.Enqueue(newCamera);
        }
      }

      foreach (var oldCamera in oldCameras)
      {
        var matchingCamera = newCameras.FirstOrDefault(c => c.VideoView.Token == oldCamera.VideoView.Token);
        // Old views with no token match take spares in order. Once spares run out, for example old
        // tokens A,B with new A,A, they take the first new view not yet placed.
        sortedNewCameras.Add(matchingCamera ?? (excessCameras.Count > 0 ? excessCameras.Dequeue() : newCameras.First(c => !sortedNewCameras.Contains(c))));
      }

      return sortedNewCameras;
    }

    /// <summary>
    /// Valid only when both lists have the same count and every camera on both sides has a
    /// VideoView; e.g. 2 old and 3 new views give false.
    /// </summary>
    private bool IsValidVideoView(IReadOnlyList<CameraModel> oldCameras, IReadOnlyList<CameraModel> newCameras)
    {
      if (oldCameras.Count == newCameras.Count)
      {
        if (oldCameras.All(c => c.VideoView != null))
        {
          return newCameras.All(c => c.VideoView != null);
        }
      }
      return false;
    }
  }
}
