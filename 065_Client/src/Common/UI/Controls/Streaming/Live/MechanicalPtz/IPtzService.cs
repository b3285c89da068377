using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Client.Common.Cameras.Data;
using WindowsClientApi.Video.Ptz;

namespace Client.Common.UI.Controls.Streaming.Live.MechanicalPtz
{
    /// <summary>
    /// What callers use of <see cref="PtzService"/>: PTZ commands for a camera; each answers false
    /// when the command was not sent (no access, no PTZ priority, or it failed).
    /// </summary>
    public interface IPtzService : IDisposable
    {
        bool HasPtzAccess(CameraModel camera);

        Task<bool> ListPresetsAsync(CameraModel camera, CancellationToken ct = default);

        Task<bool> TryGotoPresetAsync(CameraModel camera, string presetName, string presetToken, CancellationToken ct = default, bool includeAuditLog = true);

        Task<bool> TryMoveAsync(CameraModel camera, Direction direction, CancellationToken ct = default);

        Task<bool> TryCenterAsync(CameraModel camera, Point point, uint imageWidth, uint imageHeight, CancellationToken ct = default);

        Task<bool> TryZoomToAreaAsync(CameraModel camera, Point centerPoint, uint zoomFactor, uint imageWidth, uint imageHeight, CancellationToken ct = default);

        Task<bool> TryContinuousPanAndTiltAsync(CameraModel camera, int panSpeed, int tiltSpeed, CancellationToken ct = default);

        Task<bool> TryContinuousZoomAsync(CameraModel camera, int speed, double duration, CancellationToken ct = default);

        Task<bool> TryContinuousZoomAsync(CameraModel camera, int speed, CancellationToken ct = default);

        Task<bool> TryFocusAsync(CameraModel camera, int steps, CancellationToken ct = default);

        Task<bool> TryAutofocusAsync(CameraModel camera, OnOff onOff, CancellationToken ct = default);
    }
}
