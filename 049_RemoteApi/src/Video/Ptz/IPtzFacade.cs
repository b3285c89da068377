using System.Collections.Generic;
using System.Drawing;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;
using WindowsClientApi.Common;

// ReSharper disable CheckNamespace

namespace WindowsClientApi.Video.Ptz
{
  /// <remarks>For internal use only.</remarks>
  [ServiceContract]
  public interface IPtzFacade
  {
    /// <remarks>For internal use only.</remarks>
    Task MoveAsync(IdDto cameraId, Direction direction, CancellationToken ct);

    /// <summary>Whether each of the devices has PTZ, in the order of the ids.</summary>
    Task<IReadOnlyList<bool>> HasDevicesPtzAsync(IReadOnlyList<IdDto> deviceIds, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task ZoomAsync(IdDto cameraId, int steps, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task CenterAsync(IdDto cameraId, Point point, int imageWidth, int imageHeight, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task ZoomToAreaAsync(IdDto cameraId, Point centerPoint, int zoomFactor, int imageWidth, int imageHeight, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task ContinuousPanAndTiltAsync(IdDto cameraId, int panSpeed, int tiltSpeed, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task ContinuousTraverseAsync(IdDto cameraId, int traverseSpeed, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task ContinuousZoomAsync(IdDto cameraId, int speed, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task ContinuousFocusAsync(IdDto cameraId, int speed, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task GotoPresetAsync(IdDto cameraId, string presetName, CancellationToken ct);

    /// <remarks>For internal use only. Goes to the preset with this token; includeAuditLog says whether the server logs it.</remarks>
    Task GotoPresetAsync(IdDto cameraId, string presetToken, CancellationToken ct, bool includeAuditLog);
    
    /// <remarks>For internal use only.</remarks>
    Task RefreshPresetsAsync(IdDto cameraId, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task<IEnumerable<PtzPresetDto>> ListPresetsAsync(IdDto cameraId, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task<IEnumerable<PtzPresetDto>> AddPresetAsync(IdDto cameraId, string presetName, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task<IEnumerable<PtzPresetDto>> RemovePresetsAsync(IdDto cameraId, IEnumerable<string> presetNames, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task FocusAsync(IdDto cameraId, int steps, CancellationToken ct);
    
    /// <remarks>For internal use only.</remarks>
    Task AutofocusAsync(IdDto cameraId, OnOff onOff, CancellationToken ct);
  
    /// <summary>
    /// The preset list; the Try methods report a PTZ failure as PtzException and a blocked move as
    /// PtzPriorityException.
    /// </summary>
    Task<IEnumerable<PtzPresetDto>> TryListPresetsAsync(IdDto cameraId, CancellationToken ct);

    /// <summary>
    /// With editPreset an existing preset of that name is overwritten, otherwise PtzPresetEditException.
    /// </summary>
    Task<IEnumerable<PtzPresetDto>> TryAddPresetAsync(IdDto cameraId, string presetName, CancellationToken ct, bool editPreset);

    Task<IEnumerable<PtzPresetDto>> TryRemovePresetsAsync(IdDto cameraId, IEnumerable<PtzPresetDto> presets, CancellationToken ct);

    /// <remarks>For internal use only.</remarks>
    Task TryGotoPresetAsync(IdDto cameraId, string presetToken, CancellationToken ct, bool waitForCompletion);

    // The Try variants send the command only while the user holds the camera's PTZ priority; the
    // server answers with PtzPriorityException otherwise.
    Task TryMoveAsync(IdDto cameraId, Direction direction, CancellationToken ct);
    Task TryCenterAsync(IdDto cameraId, Point point, int imageWidth, int imageHeight, CancellationToken ct);
    Task TryZoomToAreaAsync(IdDto cameraId, Point centerPoint, int zoomFactor, int imageWidth, int imageHeight, CancellationToken ct);
    Task TryContinuousPanAndTiltAsync(IdDto cameraId, int panSpeed, int tiltSpeed, CancellationToken ct);
    Task TryContinuousZoomAsync(IdDto cameraId, int speed, CancellationToken ct);
    Task TryFocusAsync(IdDto cameraId, int steps, CancellationToken ct);
    Task TryAutofocusAsync(IdDto cameraId, OnOff onOff, CancellationToken ct);
  }
}
