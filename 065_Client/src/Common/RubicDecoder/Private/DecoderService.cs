/*
 * Lists the decoder devices held in the client device cache and sends camera views, grid views or
 * a sequence to a chosen decoder through decoderFacade. Before sending, callers can use
 * IsViewDecodable, OkToDecodeViews and GetDecoderTooltip, which count streams against the
 * decoder's MaxStreams, check its network and maintenance status and compare the servers of the
 * views. PresentViewFramesAsync sends a single sequence through PresentSequenceAsync and anything
 * else through PresentViewsInternalAsync. Both log and drop communication failures and pass reply
 * errors to CreateNotification, which builds at most one user notification from them.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;

using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.DependencyInjection;
using Telvonex.Core.Logging;

using CA.Core.Properties;

using Client.Application.Notifications;
using Client.Common.Cache.Devices;
using Client.Common.RubicDecoder;
using Client.Management.Common.Devices;
using Client.Properties;
using Client.Views.Data;

using WindowsClientApi.Common;
using WindowsClientApi.Common.RubicDecoder;
using WindowsClientApi.DeviceHandling.Devices;

namespace Client.Common.RubicDecoder.Private {
    [SuppressMessage("Style", "IDE0060:Remove unused parameter", Justification = "Parameter argument is used for notifications")]
    [SingleInstance]
    internal class DecoderService : IDecoderService {
        private readonly IDecoderFacade decoderFacade;
        private readonly IDeviceCacheService deviceCacheService;
        private readonly INotificationService notificationService;
        private readonly IServerInformationService serverInformationService;

        public DecoderService(IDecoderFacade decoderFacade, IDeviceCacheService deviceCacheService, INotificationService notificationService, IServerInformationService serverInformationService) {
            this.decoderFacade = decoderFacade;
            this.deviceCacheService = deviceCacheService;
            this.notificationService = notificationService;
            this.serverInformationService = serverInformationService;
        }

        public IEnumerable<DecoderModel> GetDecoders(IEnumerable<ServerId> serverIds) {
            // Only decoders on the given servers that report capabilities are returned; ToList
            // builds a snapshot, so later cache changes do not alter the returned models.
            return deviceCacheService.DeviceList
                .Where(device => device.ProductType == ProductType.Decoder && serverIds.Contains(device.ServerId) && device.DecoderCapabilities != null)
                .Select(device => new DecoderModel(new IdDto((Guid) device.ServerId, device.Id.Value), device.Name) {
                    Capabilities = device.DecoderCapabilities,
                    NetworkStatus = device.NetworkStatus,
                    MaintenanceStatus = device.MaintenanceStatus
                })
                .ToList();
        }

        public async Task PresentViewFramesAsync(DecoderModel decoderModel, IEnumerable<ViewFrame> viewFrames) {
            if (viewFrames == null || !viewFrames.Any()) {
                return;
            }
            // A lone sequence is sent whole by its id; a sequence mixed with other frames reaches
            // the default branch below and is skipped.
            if (viewFrames.Count() == 1 && viewFrames.First() is SequenceViewFrame sequenceViewFrame) {
                await PresentSequenceAsync(decoderModel, sequenceViewFrame);
            } else {
                List<DecodableViewIdDto> decodableViews = new List<DecodableViewIdDto>();
                // Frames from other servers are dropped without notice; for example, a camera on
                // the decoder's server plus a grid on another server sends only the camera.
                foreach (ViewFrame o in viewFrames.Where(v => (Guid) v.ServerId == decoderModel.DeviceId.ServerId)) {
                    switch (o) {
                        case CameraViewFrame cameraViewFrame:
                            decodableViews.Add(new DecodableViewIdDto { CameraId = cameraViewFrame.CameraId.Value });
                            break;
                        case GridViewFrame gridViewFrame:
                            decodableViews.Add(new DecodableViewIdDto { ViewId = gridViewFrame.Id.Value });
                            break;
                        default:
                            break;
                    }
                }
                // Nothing is sent when filtering leaves no camera or grid.
                if (decodableViews.Any()) {
                    await PresentViewsInternalAsync(decoderModel, decodableViews);
                }
            }
        }

        public bool IsViewDecodable(ViewFrame viewFrame) {
            if (viewFrame is not CameraViewFrame && viewFrame is not ContainerViewFrame) {
                return false;
            }
            if (viewFrame is CameraViewFrame) {
                return true;
            } else if (viewFrame is GridViewFrame || viewFrame is SequenceViewFrame) {
                ContainerViewFrame container = (ContainerViewFrame) viewFrame;
                // A grid or sequence is decodable when at least one layout item is, checked
                // recursively, so nested grids count if any cell holds a camera; other container
                // kinds fall through to false.
                return container.LayoutItems.Any(layoutItem => IsViewDecodable(layoutItem.ViewFrame));
            }
            return false;
        }

        //Returns error message if decoder is not operational.
        public string GetDecoderTooltip(DecoderModel decoder, IEnumerable<ViewFrame> viewFrames) {
            // Status is checked first, so an inaccessible decoder reports that text even for an
            // empty selection; after that the first failing check picks the text, and null means
            // there is nothing to report.
            if (decoder.NetworkStatus != NetworkStatus.Success || decoder.MaintenanceStatus != MaintenanceStatus.Normal) {
                return Resources.Rubic_DecoderIsNotAccessible;
            }
            if (viewFrames == null || !viewFrames.Any()) {
                return null;
            }
            // Example: one camera plus a grid with three accessible cameras counts four streams,
            // so with MaxStreams 3 the exceeds text is returned with 3 filled in.
            if (GetTotalStreams(viewFrames) > decoder.Capabilities.MaxStreams) {
                return Resources.Rubic_ViewExceedsMaximumStreams.FormatUI(decoder.Capabilities.MaxStreams);
            }
            if (DifferFromDecoderServer((ServerId) decoder.DeviceId.ServerId, viewFrames)) {
                // The server name is null when no server information is found for the decoder's
                // server.
                return Resources.Rubic_MultiServerSplitView.FormatUI(serverInformationService.TryGetServerInformation((ServerId) decoder.DeviceId.ServerId)?.Name);
            }
            return null;
        }

        public bool OkToDecodeViews(DecoderModel decoder, IEnumerable<ViewFrame> viewFrames) {
            // Unlike GetDecoderTooltip, a null or empty selection gives false here.
            if (viewFrames == null || !viewFrames.Any()) {
                return false;
            }
            if (GetTotalStreams(viewFrames) > decoder.Capabilities.MaxStreams) {
                return false;
            }
            if (decoder.NetworkStatus != NetworkStatus.Success || decoder.MaintenanceStatus != MaintenanceStatus.Normal) {
                return false;
            }
            return true;
        }

        private static int GetTotalStreams(IEnumerable<ViewFrame> viewFrames) {
            int totalStreams = 0;
            foreach (ViewFrame o in viewFrames) {
                switch (o) {
                    // A camera adds one stream and a grid adds only its accessible camera cells;
                    // sequences and other frames add nothing.
                    case CameraViewFrame:
                        totalStreams++;
                        break;
                    case GridViewFrame gridViewFrame:
                        totalStreams += gridViewFrame.AccessibleGridCameraViewFrameLayoutItems.Count;
                        break;
                    default:
                        break;
                }
            }
            return totalStreams;
        }

        private static bool DifferFromDecoderServer(ServerId decoderServerId, IEnumerable<ViewFrame> viewFrames) {
            foreach (ViewFrame viewFrame in viewFrames) {
                switch (viewFrame) {
                    case CameraViewFrame cameraViewFrame:
                        if (cameraViewFrame.CameraServerId != decoderServerId) {
                            return true;
                        }
                        break;
                    case ContainerViewFrame containerViewFrame:
                        // Each accessible camera item is cast to CameraViewFrame to read its
                        // server id.
                        if (containerViewFrame.AccessibleCameraViewFrameLayoutItems.Any(l => ((CameraViewFrame) l.ViewFrame).CameraServerId != decoderServerId)) {
                            return true;
                        }
                        break;
                    default:
                        return false;
                }
            }
            return false;
        }

        private async Task PresentSequenceAsync(DecoderModel decoderModel, SequenceViewFrame sequenceViewFrame) {
            Log.Info($"Sending {sequenceViewFrame.Name} to Network Video Decoder {decoderModel.Name}");
            DecoderResponseDto response;
            try {
                // A communication failure is logged and ends the call; no notification is shown
                // for it.
                response = await decoderFacade.PresentSequenceAsync(decoderModel.DeviceId, sequenceViewFrame.Id.Value);
            } catch (CommunicationException e) {
                Log.Warn(e);
                return;
            }
            HandleDecoderResponse(decoderModel, response);
        }

        private async Task PresentViewsInternalAsync(DecoderModel decoderModel, IEnumerable<DecodableViewIdDto> views) {
            Log.Info($"Sending view(s) to Network Video Decoder {decoderModel.Name}");
            DecoderResponseDto response;
            try {
                response = await decoderFacade.PresentViewsAsync(decoderModel.DeviceId, views.ToList());
            } catch (CommunicationException e) {
                Log.Warn(e);
                return;
            }
            HandleDecoderResponse(decoderModel, response);
        }

        private void HandleDecoderResponse(DecoderModel decoderModel, DecoderResponseDto response) {
            // An empty error list means success, so nothing is shown.
            if (!response.Errors.Any()) {
                return;
            }
            Notification notification = CreateNotification(decoderModel, response);
            // Null comes back when no handled error code produced a message.
            if (notification == null) {
                return;
            }
            notificationService.ShowNotification(notification);
        }

        private Notification CreateNotification(DecoderModel decoder, DecoderResponseDto response) {
            string title = string.Format(CultureInfo.CurrentCulture, Resources.RubicError_Title, decoder.Name);
            string message = null;
            // Errors are reduced to the first one per DeviceId, and at most five devices are
            // examined.
            foreach (DecoderErrorDto decoderError in response.Errors.GroupBy(e => e.DeviceId).Select(grp => grp.First()).Take(5)) {
                DeviceModel decoderDevice = deviceCacheService.DeviceList.FirstOrDefault(d => d.Id.Value == decoderError.DeviceId);
                string deviceName;
                // A non-null error name is used as is; otherwise the cached device's model and
                // address are joined, and the generic camera text is used only when the name is
                // empty and no device is found.
                if (string.IsNullOrEmpty(decoderError.Name) && decoderDevice == null) {
                    deviceName = Resources.Camera;
                } else {
                    deviceName = decoderError.Name ?? ($"{decoderDevice?.Model} - {decoderDevice?.DisplayAddress}");
                }
                bool stopAndReportError = false;
                switch (decoderError.ErrorCode) {
                    case DecoderErrorCodeDto.FailedToCreateUser:
                        message = string.Format(CultureInfo.CurrentCulture, Resources.RubicError_FailedToCreateUser, deviceName);
                        break;
                    case DecoderErrorCodeDto.FailedToFindCamera:
                        // Missing-camera messages are appended, so several of them build one
                        // combined text, while the other codes replace what was collected.
                        message += string.Format(CultureInfo.CurrentCulture, Resources.RubicError_FailedToFindCamera, deviceName);
                        break;
                    case DecoderErrorCodeDto.InternalError:
                        message = Resources.RubicError_InternalError;
                        // Codes that set this flag replace the message and end the loop; for
                        // example, FailedToFindCamera for device A followed by InternalError for
                        // device B reports only the internal error text.
                        stopAndReportError = true;
                        break;
                    case DecoderErrorCodeDto.OutOfResources:
                        message = Resources.RubicError_OutOfResources;
                        stopAndReportError = true;
                        break;
                    case DecoderErrorCodeDto.CommunicationError:
                        message = Resources.RubicError_CommunicationError;
                        stopAndReportError = true;
                        break;
                    case DecoderErrorCodeDto.CameraNotSupported:
                        message = string.Format(CultureInfo.CurrentCulture, Resources.RubicError_CameraNotSupported, deviceName);
                        stopAndReportError = true;
                        break;
                    case DecoderErrorCodeDto.CouldNotFindSupportedResolution:
                        message = string.Format(CultureInfo.CurrentCulture, Resources.RubikError_CouldNotFindSupportedResolution, deviceName);
                        stopAndReportError = true;
                        break;
                    default:
                        break;
                }
                if (stopAndReportError) {
                    break;
                }
            }
            // The title names the decoder; no notification is built when nothing was collected.
            return string.IsNullOrEmpty(message) ? null : new Notification(title, message);
        }
    }
}
