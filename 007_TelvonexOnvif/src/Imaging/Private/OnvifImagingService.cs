/*
 * Drives camera focus and reads or writes imaging settings for a device through the ONVIF imaging
 * service. Every device request goes through the shared onvif call wrapper, with the imaging
 * service address looked up for that request. The video source token comes from the first video
 * source the media service reports. ManualFocusAsync and AutoFocusAsync first gather the token,
 * focus status and options or settings, stop any focus motion that is not idle, and switch the
 * focus mode through SetImagingSettingsAsync; the manual path then sends one absolute, continuous
 * or relative move. The "OrNull" getters log non-fatal failures and return null, while the other
 * calls let exceptions reach the caller.
 */
using Telvonex.Core.Logging;
using Telvonex.Onvif.Api;
using Telvonex.Onvif.Api.ImagingServices;
using Telvonex.Onvif.Common.ServiceCommunication;
using Telvonex.Onvif.Devices;
using Telvonex.Onvif.Media;
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Onvif.Imaging.Private
{
    /// <summary>
    /// Holds no per-device state, so the same instance can serve any number of devices; each method
    /// takes the device and works out the token and address itself.
    /// </summary>
    internal class OnvifImagingService : IOnvifImagingService
    {
        /// <summary>
        /// Runs each request against an ImagingPort for the given device, service address and
        /// cancellation token, passing back the callback's result where there is one.
        /// </summary>
        private readonly IOnvifService<ImagingPort> onvif;
        /// <summary>
        /// Used only to list a device's video sources so that the first source's token can be
        /// taken.
        /// </summary>
        private readonly IOnvifMediaService media;
        /// <summary>
        /// Used only to look up the imaging service address of a device.
        /// </summary>
        private readonly IOnvifUrlService onvifUrlService;

        public OnvifImagingService(IOnvifService<ImagingPort> onvif, IOnvifMediaService media, IOnvifUrlService onvifUrlService)
        {
            this.onvif = onvif;
            this.media = media;
            this.onvifUrlService = onvifUrlService;
        }

        /// <summary>
        /// The video source token is looked up here rather than passed in. If the device has no
        /// video source, null comes back without any imaging request being made.
        /// </summary>
        public async Task<MoveOptions20> GetMoveOptionsOrNullAsync(OnvifDevice device, CancellationToken ct)
        {
            string videoSourceToken = await GetVideoSourceAsync(device, ct);
            // Failures while looking up the video source happen outside the try below, so they
            // reach the caller instead of turning into null.
            if (videoSourceToken == null) { return null; }
            try
            {
                return await onvif.CallAsync(device,
                   (ImagingPort service) =>
                   {
                       Log.Debug("GetMoveOptions {0}", device);
                       return service.GetMoveOptions(videoSourceToken);
                   },
                   await GetServiceUrlAsync(device, ct),
                   ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                // The service address lookup is an argument inside the try, so a non-fatal failure
                // there also ends in null. Exceptions for which IsNotFatal is false are not
                // caught.
                Log.Info("ONVIF GetMoveOptions exception: {0}", ex);
                return null;
            }
        }

        /// <summary>
        /// The token is forwarded unchecked, so a null token still produces a device request.
        /// </summary>
        public async Task<ImagingSettings20> GetImagingSettingsOrNullAsync(OnvifDevice device, string videoSourceToken, CancellationToken ct)
        {
            try
            {
                return await onvif.CallAsync(device,
                   (ImagingPort service) =>
                   {
                       Log.Debug("GetImagingSettings {0}", device);
                       return service.GetImagingSettings(videoSourceToken);
                   },
                   await GetServiceUrlAsync(device, ct),
                   ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info("ONVIF GetImagingSettings exception: {0}", ex);
                return null;
            }
        }

        /// <summary>
        /// The true argument is the third parameter of the ONVIF SetImagingSettings request,
        /// ForcePersistence. No exception is caught here.
        /// </summary>
        public async Task SetImagingSettingsAsync(OnvifDevice device, ImagingSettings20 imagingSettings, string videoSourceToken, CancellationToken ct)
        {
            await onvif.CallAsync(device,
                (ImagingPort service) =>
                {
                    Log.Debug("SetImagingSettingsAsync {0}", device);
                    service.SetImagingSettings(videoSourceToken, imagingSettings, true);
                },
                await GetServiceUrlAsync(device, ct),
                ct);
        }

        public async Task<ImagingOptions20> GetOptionsOrNullAsync(OnvifDevice device, string videoSourceToken, CancellationToken ct)
        {
            try
            {
                return await onvif.CallAsync(device,
                   (ImagingPort service) =>
                   {
                       Log.Debug("GetOptions {0}", device);
                       return service.GetOptions(videoSourceToken);
                   },
                   await GetServiceUrlAsync(device, ct),
                   ct);
            }
            catch (Exception ex) when (ex.IsNotFatal())
            {
                Log.Info($"ONVIF GetOptions Error: {ex}");
                return null;
            }
        }

        /// <summary>
        /// Position and speed are doubles and are narrowed to float for the move. Status, move
        /// options and token are all fetched before any check, and a failure in GetStatusAsync ends
        /// the call. If any of the three is null, nothing is sent to the device.
        /// </summary>
        public async Task ManualFocusAsync(OnvifDevice device, CancellationToken ct, double position, double speed, string focusMode)
        {
            string videoSourceToken = await GetVideoSourceAsync(device, ct);
            ImagingStatus20 status = await GetStatusAsync(device, videoSourceToken, ct);
            MoveOptions20 moveOptions = await GetMoveOptionsOrNullAsync(device, ct);

            if (videoSourceToken != null && moveOptions != null && status != null)
            {
                //If focus is already moving, stop first
                if (status.FocusStatus20?.MoveStatus != MoveStatus.IDLE)
                {
                    // A null FocusStatus20 also counts as not idle, so Stop is sent whenever the
                    // device reports no focus status.
                    await StopAsync(device, videoSourceToken, ct);
                }

                //Imaging settings to switch to manual focus mode
                var imagingSettings = new ImagingSettings20
                {
                    Focus = new FocusConfiguration20
                    {
                        AutoFocusMode = AutoFocusMode.MANUAL
                    }
                };

                // Only Focus is filled in, with the MANUAL mode, and it is sent before the move.
                // This switch and any Stop above have already happened even when the mode below
                // turns out not to match.
                await SetImagingSettingsAsync(device, imagingSettings, videoSourceToken, ct);

                // Matching is exact and case-sensitive. Absolute uses only position, Continuous
                // uses only speed, and Relative uses both.
                switch (focusMode)
                {
                    case "Absolute":
                        await AbsoluteFocusAsync(device, Convert.ToSingle(position), videoSourceToken, status, moveOptions, ct);
                        break;
                    case "Continuous":
                        await ContinuousFocusAsync(device, Convert.ToSingle(speed), videoSourceToken, status, moveOptions, ct);
                        break;
                    case "Relative":
                        await RelativeFocusAsync(device, Convert.ToSingle(position), Convert.ToSingle(speed), videoSourceToken, status, moveOptions, ct);
                        break;
                    default:
                        Log.Info("FocusMode not specified, cancelling focus action.");
                        break;
                }
            }
        }

        /// <summary>
        /// Reads desiredPosition as a percentage of the device's absolute position range. A result
        /// outside that range sends nothing.
        /// </summary>
        public async Task AbsoluteFocusAsync(OnvifDevice device, float desiredPosition, string videoSourceToken, ImagingStatus20 status, MoveOptions20 moveOptions, CancellationToken ct)
        {
            if (moveOptions.Absolute == null)
            {
                Log.Info("MoveOptions.Absolute is null. Returning.");
                return;
            }

            var minPosition = moveOptions.Absolute.Position.Min;
            var maxPosition = moveOptions.Absolute.Position.Max;
            float adjustedFinalPosition;
            // When min is above zero, the percentage scales max alone: with min 10, max 200 and
            // 50, the result is 100, but 2 gives 4, which is below min and is rejected. Otherwise
            // the percentage spans the whole range and min is added: with min -1, max 1 and 25,
            // the result is 0.5 × 2 − 1 = −0.5.
            if (minPosition > 0f)
            {
                adjustedFinalPosition = (float)(desiredPosition / 100 * maxPosition);
            }
            else
            {
                var difference = maxPosition - minPosition;
                adjustedFinalPosition = (float)(desiredPosition / 100 * difference);
                adjustedFinalPosition += minPosition;
            }
            // The return is silent, with no log and no move. For example, a percentage above 100
            // or below 0 lands here in the min ≤ 0 branch.
            if (adjustedFinalPosition < minPosition || adjustedFinalPosition > maxPosition)
            {
                //If the provided position to be set is outside the acceptable range given by the attributes min and max, return.
                return;
            }
            Log.Info($"Adjusting absolute focus to position: {adjustedFinalPosition}");

            // Only the position is set on the absolute move; no speed is sent.
            var focusMove = new FocusMove
            {
                Absolute = new AbsoluteFocus
                {
                    Position = adjustedFinalPosition
                }
            };

            await onvif.CallAsync(device,
                (ImagingPort service) =>
                {
                    Log.Debug("MoveAsync {0}", device);
                    service.Move(videoSourceToken, focusMove);
                },
                await GetServiceUrlAsync(device, ct),
                ct);
        }

        /// <summary>
        /// Only the sign of speed matters. A positive value sends the device's maximum speed, and
        /// zero or a negative value sends its minimum. For example, 0.3 with a range of −1..1 sends
        /// 1, and 0 sends −1.
        /// </summary>
        public async Task ContinuousFocusAsync(OnvifDevice device, float speed, string videoSourceToken, ImagingStatus20 status, MoveOptions20 moveOptions, CancellationToken ct)
        {
            if (moveOptions.Continuous == null)
            {
                Log.Info("MoveOptions.Continuous is null. Returning.");
                return;
            }

            // When the device gives no speed range, −1 and 1 stand in as its limits.
            float minSpeed = moveOptions.Continuous.Speed?.Min ?? -1;
            float maxSpeed = moveOptions.Continuous.Speed?.Max ?? 1;

            var focusMove = new FocusMove
            {
                Continuous = new ContinuousFocus
                {
                    Speed = speed > 0 ? maxSpeed : minSpeed
                }
            };
            Log.Info("Adjusting continuous focus with speed {0}", focusMove.Continuous.Speed);
            await onvif.CallAsync(device,
                (ImagingPort service) =>
                {
                    Log.Debug("MoveAsync {0}", device);
                    service.Move(videoSourceToken, focusMove);
                },
                await GetServiceUrlAsync(device, ct),
                ct);
        }

        /// <summary>
        /// Distance is a fraction of the device's maximum distance, while speed is taken as an
        /// absolute value and only range-checked.
        /// </summary>
        public async Task RelativeFocusAsync(OnvifDevice device, float distance, float speed, string videoSourceToken, ImagingStatus20 status, MoveOptions20 moveOptions, CancellationToken ct)
        {
            if (moveOptions.Relative == null)
            {
                Log.Info("MoveOptions.Relative is null. Returning.");
                return;
            }

            float minSpeed = moveOptions.Relative.Speed?.Min ?? -1;
            float maxSpeed = moveOptions.Relative.Speed?.Max ?? 1;
            float minDistance = moveOptions.Relative.Distance?.Min ?? -1;
            float maxDistance = moveOptions.Relative.Distance?.Max ?? 1;

            // For example, 0.5 with a maximum of 20 becomes 10, and −0.5 becomes −10, which passes
            // only if minDistance allows it. With no distance range the defaults give ±1, so the
            // value is unchanged.
            distance *= maxDistance;

            if (distance < minDistance || distance > maxDistance || speed < minSpeed || speed > maxSpeed)
            {
                //If the provided distance or velocity to be set is outside the acceptable range given by the attributes min and max, return.
                return;
            }
            // Reached only when both the scaled distance and the raw speed lie within the device's
            // limits. Otherwise the method returned silently above.
            var focusMove = new FocusMove
            {
                Relative = new RelativeFocus
                {
                    Speed = speed,
                    Distance = distance
                }
            };
            Log.Info("Adjusting relative focus with speed {0} and distance {1}", focusMove.Relative.Speed, focusMove.Relative.Distance);
            await onvif.CallAsync(device,
                (ImagingPort service) =>
                {
                    Log.Debug("MoveAsync {0}", device);
                    service.Move(videoSourceToken, focusMove);
                },
                await GetServiceUrlAsync(device, ct),
                ct);
        }

        /// <summary>
        /// Sets the focus to AUTO.
        /// </summary>
        public async Task AutoFocusAsync(OnvifDevice device, CancellationToken ct)
        {
            // Changes only the focus part of the device's current settings, so the other imaging
            // values are written back as they were read.
            string videoSourceToken = await GetVideoSourceAsync(device, ct);
            ImagingSettings20 imagingSettings = await GetImagingSettingsOrNullAsync(device, videoSourceToken, ct);
            ImagingStatus20 status = await GetStatusAsync(device, videoSourceToken, ct);

            if (videoSourceToken != null && imagingSettings != null && status != null)
            {
                //If focus is already moving, stop first
                if (status.FocusStatus20?.MoveStatus != MoveStatus.IDLE)
                {
                    await StopAsync(device, videoSourceToken, ct);
                }

                // Some devices return settings without a focus section, so one is created to carry
                // the mode.
                if (imagingSettings.Focus == null)
                {
                    imagingSettings.Focus = new FocusConfiguration20();
                }

                imagingSettings.Focus.AutoFocusMode = AutoFocusMode.AUTO;
                imagingSettings.Focus.DefaultSpeed = 1.0f;
                // Without this flag set, the serialized request leaves DefaultSpeed out and the
                // 1.0 value is not sent.
                imagingSettings.Focus.DefaultSpeedSpecified = true;

                var imagingOptions = await GetOptionsOrNullAsync(device, videoSourceToken, ct);

                Log.Info("Enabling AutoFocus");

                await SetImagingSettingsAsync(device, imagingSettings, videoSourceToken, ct);
            }
        }

        /// <summary>
        /// No exception is caught, so a failed Stop aborts the focus operation that asked for it.
        /// </summary>
        public async Task StopAsync(OnvifDevice device, string videoSourceToken, CancellationToken ct)
        {
            await onvif.CallAsync(device,
                (ImagingPort service) =>
                {
                    Log.Debug("Stop {0}", device);
                    service.Stop(videoSourceToken);
                },
                await GetServiceUrlAsync(device, ct),
                ct);
        }

        /// <summary>
        /// Exceptions are not caught here, unlike the "OrNull" getters. The result is logged at
        /// Info level on each call.
        /// </summary>
        public async Task<ImagingStatus20> GetStatusAsync(OnvifDevice device, string videoSourceToken, CancellationToken ct)
        {
            ImagingStatus20 sts = await onvif.CallAsync(device,
                (ImagingPort service) =>
                {
                    Log.Debug("GetStatusAsync {0}", device);
                    return service.GetStatus(videoSourceToken);
                },
                await GetServiceUrlAsync(device, ct),
                ct);

            Log.Info("Device's status: {0}", sts);
            return sts;
        }

        /// <summary>
        /// Returns null when the media service gives null, gives an empty list, or reports a first
        /// source with no token. Any further sources are ignored.
        /// </summary>
        private async Task<string> GetVideoSourceAsync(OnvifDevice device, CancellationToken ct)
        {
            var videoSources = await media.GetVideoSourcesAsync(device, ct);
            return videoSources?.FirstOrDefault()?.Token;
        }
        /// <summary>
        /// The Imaging service address is used for imaging calls.
        /// </summary>
        private Task<Uri> GetServiceUrlAsync(OnvifDevice device, CancellationToken ct)
        {
            // Each imaging request calls this anew, and the address is resolved before that
            // request's callback runs.
            return onvifUrlService.GetServiceUrlAsync(device, ServiceType.Imaging, ct);
        }
    }
}
