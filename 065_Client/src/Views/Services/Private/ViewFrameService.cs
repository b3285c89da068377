/*
 * Builds a layout item that shows cameras or existing view frames. Camera ids are resolved through
 * the camera cache. A single camera gets its own frame, while several cameras, or any view frames,
 * are placed up to a limit into one grid frame named after its column-by-row size. Both overloads
 * return null when there is nothing to show.
 */
using CA.Core.Properties;

namespace Client.Views.Services.Private
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Telvonex.ClientCommunication.Servers;
    using Telvonex.Core.DependencyInjection;
    using CA.Core.FeatureToggling;
    using Client.Common;
    using Client.Common.Cache.Cameras;
    using Client.Common.Cameras.Data;
    using Client.Properties;
    using Client.Views.Data;
    using JetBrains.Annotations;

    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    [SingleInstance]
    [AcsOnly]
    public class ViewFrameService : IViewFrameService
    {
        /// <summary>
        /// Cap on items in one automatic grid; items past the first 25 are dropped.
        /// </summary>
        private const int MaxDynamicSplitSize = 25;

        private readonly ICameraCacheService cameraCacheService;

        public ViewFrameService(ICameraCacheService cameraCacheService)
        {
            this.cameraCacheService = cameraCacheService;
        }

        public LayoutItem CreateLayoutItem([CanBeNull] ServerId serverId, [CanBeNull] IEnumerable<CameraId> cameraIds)
        {
            // Ids the cache cannot resolve are skipped, so the result may hold fewer cameras than
            // ids given.
            var cameras = new List<CameraModel>();
            cameras.AddRange(
                cameraIds.Select(cameraId => this.cameraCacheService.FindCamera(cameraId))
                    .Where(camera => camera != null).ToList());

            if (!cameras.Any())
            {
                return null;
            }

            if (cameras.Count == 1)
            {
                var cameraFrame = CreateCameraViewFrame(serverId, cameras.First());
                cameraFrame.Name = cameras.First().Name;
                return new ViewGroupLayoutItem(cameraFrame, true);
            }

            cameras = cameras.Take(MaxDynamicSplitSize).ToList();

            // Columns and rows are passed only to the name format, not to the grid. For example, 7
            // cameras give 3 columns (the ceiling of about 2.65) and 3 rows, 10 give 4 columns and
            // 3 rows, and 25 give 5 by 5.
            var columns = (int)Math.Ceiling(Math.Sqrt(cameras.Count));
            var rows = (int)Math.Ceiling((double)cameras.Count / (double)columns);

            var gridFrame = new GridViewFrame(serverId: serverId);
            gridFrame.SetCameras(cameras);
            gridFrame.ArrangeLayoutItems();
            gridFrame.Name = Resources.AutoViewFrame_Name_split.FormatUI(columns, rows);

            return new ViewGroupLayoutItem(gridFrame, true);
        }

        public LayoutItem CreateLayoutItem(ServerId serverId, IReadOnlyCollection<ViewFrame> viewFrames)
        {
            if (!viewFrames.Any())
            {
                return null;
            }

            // This uses the same cap and sizing as for cameras but has no single-item case, so one
            // view frame still gets a 1 by 1 grid.
            var viewFramesList = viewFrames.Take(MaxDynamicSplitSize).ToList();

            var columns = (int)Math.Ceiling(Math.Sqrt(viewFramesList.Count));
            var rows = (int)Math.Ceiling((double)viewFramesList.Count / (double)columns);

            var gridFrame = new GridViewFrame(serverId: serverId);
            gridFrame.SetViewFrames(viewFramesList);
            gridFrame.ArrangeLayoutItems();
            gridFrame.Name = Resources.AutoViewFrame_Name_split.FormatUI(columns, rows);

            return new ViewGroupLayoutItem(gridFrame, true);
        }

        private static CameraViewFrame CreateCameraViewFrame(ServerId serverId, CameraModel camera)
        {
            return new CameraViewFrame(serverId) {Camera = camera};
        }
    }
}
