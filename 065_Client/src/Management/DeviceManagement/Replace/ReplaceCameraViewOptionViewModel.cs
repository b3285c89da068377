/*
 * One row of the camera-view mapping page: an old camera view on the left and a choice among the
 * new device's camera views on the right. It keeps a tooltip model for the old view and one for
 * the currently selected new view. Changing the selected new view rebuilds the new tooltip and
 * calls back to the owning page, which re-checks all rows and sets IsDuplicate on each.
 */
using Telvonex.UI.Mvvm;
using Telvonex.UI.Mvvm.ConcurrentCollection;
using Client.Common.Cameras.Data;
using Client.Common.UI.Controls.CustomToolTip;
using Client.Management.DeviceManagement.List.DeviceList;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;

namespace Client.Management.DeviceManagement.Replace
{
  public class ReplaceCameraViewOptionViewModel : ViewModelBase
  {
    private readonly Func<CameraModel, ICameraToolTipViewModel> toolTipProvider;
    /// <summary>
    /// Callback from the owning page; it may be null, as it is invoked with a null check.
    /// </summary>
    private readonly Action checkDuplication;

    public ReplaceCameraViewOptionViewModel(
      CameraModel oldCamera,
      [NotNull] IReadOnlyList<CameraModel> newCameras,
      DeviceViewModel oldDevice,
      DeviceViewModel newDevice,
      CameraModel selectedCamera,
      Action checkDuplication,
      Func<CameraModel, ICameraToolTipViewModel> toolTipProvider)
    {
      this.toolTipProvider = toolTipProvider;
      this.checkDuplication = checkDuplication;
      this.OldCameraView = oldCamera;
      this.OldDevice = oldDevice;
      this.NewDevice = newDevice;
      // No tooltip is built for the old side when there is no old camera.
      if (this.OldCameraView != null)
        OldToolTipViewModel = toolTipProvider(OldCameraView);
      this.NewCameraViews = new ConcurrentObservableCollection<CameraModel>();
      // The given list is copied into the row's own collection of options.
      this.NewCameraViews.AddRange(newCameras);
      // Going through the property runs the tooltip update and the duplication callback already
      // here, before the owning page has added this row to its list.
      this.SelectedNewCameraView = selectedCamera;
      this.UpdateNewToolTip();
    }

    public ICameraToolTipViewModel OldToolTipViewModel { get; set; }
    public ICameraToolTipViewModel NewToolTipViewModel { get; set; }

    public CameraModel OldCameraView { get; }

    public ConcurrentObservableCollection<CameraModel> NewCameraViews { get; }

    public DeviceViewModel OldDevice { get; }

    public DeviceViewModel NewDevice { get; }

    /// <summary>
    /// The setter stores the value, refreshes the new-side tooltip, and then notifies the owner, so
    /// the owner's check sees the new selection.
    /// </summary>
    public CameraModel SelectedNewCameraView {
      get { return base.Get<CameraModel>(nameof (SelectedNewCameraView)); }
      set
      {
        base.Set(value, nameof (SelectedNewCameraView));
        this.UpdateNewToolTip();
        this.CameraViewSelectionChanged();
      }
    }

    public bool IsDuplicate {
      get { return base.Get<bool>(nameof (IsDuplicate)); }
      set { base.Set(value, nameof (IsDuplicate)); }
    }

    private void CameraViewSelectionChanged()
    {
      this.checkDuplication?.Invoke();
    }

    /// <summary>
    /// A null selection leaves NewToolTipViewModel as it was.
    /// </summary>
    private void UpdateNewToolTip()
    {
      if (this.SelectedNewCameraView != null)
        NewToolTipViewModel = this.toolTipProvider(SelectedNewCameraView);
    }
  }
}
