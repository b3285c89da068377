/*
 * Public contract for imaging and focus control on a device. Settings, options, status and stop
 * work per video source token, while move options, manual focus and auto focus take none. The
 * absolute, continuous and relative focus calls take an ImagingStatus20 and a MoveOptions20, the
 * types returned by GetStatusAsync and GetMoveOptionsOrNullAsync.
 */
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Onvif.Api;
using Telvonex.Onvif.Api.ImagingServices;

namespace Telvonex.Onvif.Imaging {
    public interface IOnvifImagingService {
        Task<MoveOptions20> GetMoveOptionsOrNullAsync(OnvifDevice device, CancellationToken ct);
        Task<ImagingSettings20> GetImagingSettingsOrNullAsync(OnvifDevice device, string videoSourceToken, CancellationToken ct);
        Task SetImagingSettingsAsync(OnvifDevice device, ImagingSettings20 imagingSettings, string videoSourceToken, CancellationToken ct);
        Task<ImagingOptions20> GetOptionsOrNullAsync(OnvifDevice device, string videoSourceToken, CancellationToken ct);
        /// <summary>
        /// Parameter order differs here: the CancellationToken comes before position, speed and
        /// focus mode, and position and speed are doubles rather than floats.
        /// </summary>
        Task ManualFocusAsync(OnvifDevice device, CancellationToken ct, double position, double speed, string focusMode);
        Task AbsoluteFocusAsync(OnvifDevice device, float desiredPosition, string videoSourceToken, ImagingStatus20 status,
            MoveOptions20 moveOptions, CancellationToken ct);
        Task ContinuousFocusAsync(OnvifDevice device, float speed, string videoSourceToken, ImagingStatus20 status,
            MoveOptions20 moveOptions, CancellationToken ct);
        Task RelativeFocusAsync(OnvifDevice device, float distance, float speed, string videoSourceToken, 
            ImagingStatus20 status, MoveOptions20 moveOptions, CancellationToken ct);
        Task AutoFocusAsync(OnvifDevice device, CancellationToken ct);
        Task StopAsync(OnvifDevice device, string videoSourceToken, CancellationToken ct);
        Task<ImagingStatus20> GetStatusAsync(OnvifDevice device, string videoSourceToken, CancellationToken ct);
    }
}
