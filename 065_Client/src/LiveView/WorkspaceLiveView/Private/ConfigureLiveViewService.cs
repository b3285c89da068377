/*
 * Loads stream configuration models for the cameras of one server while a progress dialog is shown
 * over an owner window. GetMediaProfilesForCachedCamerasAsync reads every camera id from that
 * server's camera cache and hands the ids to GetMediaProfilesAsync. GetMediaProfilesAsync runs the
 * media profile request inside the progress service and converts the returned DTOs into an
 * observable collection. Both calls share the three injected services.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Contracts;
using Telvonex.UI.Controls.Progress;
using Client.Common;
using Client.Common.Cache;
using Client.Common.Cameras;
using Client.Common.Cameras.Process;
using Client.Configuration.Cameras.MediaProfiles;
using Client.Configuration.Cameras.Record;
using Client.Configuration.Cameras.Record.Data;
using Client.Properties;
using WindowsClientApi.Streaming.MediaStreaming;

namespace Client.LiveView.WorkspaceLiveView.Private
{
    internal class ConfigureLiveViewService : IConfigureLiveViewService
    {
        private readonly ICacheService cacheService;
        private readonly IMediaProfileService mediaProfileService;
        private readonly IProgressService progressService;

        public ConfigureLiveViewService(ICacheService cacheService, IMediaProfileService mediaProfileService, IProgressService progressService)
        {
            this.cacheService = cacheService;
            this.mediaProfileService = mediaProfileService;
            this.progressService = progressService;
        }

        public Task<ObservableCollection<StreamConfigurationModel>> GetMediaProfilesForCachedCamerasAsync(Window owner, ServerId serverId)
        {
            Parameter.RequiresNotNull(owner);

            var cameraCache = cacheService.GetCache<ICameraCache>(serverId);
            // The ids are copied into a list, so the cache is read once, at call time. An empty
            // cache gives an empty id list, and that list is still passed on.
            var cameraIds = cameraCache.List.Select(camera => camera.Id.Value).ToList();
            return GetMediaProfilesAsync(owner, serverId, cameraIds);
        }

        public Task<ObservableCollection<StreamConfigurationModel>> GetMediaProfilesAsync(Window owner, ServerId serverId, IList<int> cameraIds)
        {
            Parameter.RequiresNotNull(owner);

            // The lambda runs under the progress service, which supplies the progress model and a
            // cancellation token. The token is forwarded to the profile request. Title, message
            // and failure text are set on the model before the request starts, and the failure
            // text is registered for any Exception type.
            return progressService.ShowProgressAsync(owner, async (model, ct) =>
                                                                {
                                                                    model.Title = Resources.VideoSettings_Title;
                                                                    model.Message = Resources.VideoSettings_Get;
                                                                    model.AddErrorMessage<Exception>(Resources.VideoSettings_Get_failed);

                                                                    var mediaProfileCameraDtoCollection =
                                                                        await mediaProfileService.GetCameraMediaProfilesAsync(cameraIds.Select(id => new CameraId(id, serverId)).ToList(), ct);
                                                                    return new ObservableCollection<StreamConfigurationModel>(AcsDtoDOConverter.ConvertToStreamConfigurationDoList(mediaProfileCameraDtoCollection, serverId));
                                                                });
        }
    }
}
