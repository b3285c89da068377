/*
 * Builds a displayable LayoutItem from a camera id, a view id, a set of cameras, a set of view
 * frames or navigation items. A single camera becomes a CameraViewFrame named after the camera.
 * Several cameras, or any non-empty set of frames, go into a GridViewFrame whose name is formatted
 * from a localized pattern with column and row counts. Each result is wrapped in a
 * ViewGroupLayoutItem at index 0, and empty input or a cache miss gives null.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Telvonex.ClientCommunication.Servers;
using Telvonex.DependencyInjection;
using Client.Common.Cache.Cameras;
using Client.Common.Cache.Views;
using Client.Common.Cameras.Data;
using Client.Views.Data;
using Client.Views.Tab.Navigation;
using i18n = CA.Core.Properties.ResourceStringExtensions;
using P = Client.Properties.Resources;
using Math = System.Math;

namespace Client.Views
{
    public static class ViewFrameCreator
    {
        /// <summary>
        /// The camera cache is resolved on each call. A missing service or an unknown camera yields
        /// null, which callers must handle.
        /// </summary>
        public static LayoutItem TryCreateCameraLayoutItem(ServerId serverId, int cameraId)
        {
            var cameraCache = ServiceResolver.Resolve<ICameraCacheService>();
            var cameraModel = cameraCache?.FindCamera(new(cameraId, serverId));

            if (cameraModel is null)
            {
                return null;
            }

            return CreateLayoutItem(serverId, [cameraModel]);
        }

        /// <summary>
        /// A view found in the cache is wrapped as it is, without building a grid around it.
        /// </summary>
        public static LayoutItem TryCreateViewLayoutItem(ServerId serverId, int viewId)
        {
            var viewCache = ServiceResolver.Resolve<IViewCacheService>();
            var viewFrame = viewCache?.FindView(new(viewId, serverId));

            if (viewFrame is null)
            {
                return null;
            }

            return new ViewGroupLayoutItem(viewFrame, 0);
        }

        public static LayoutItem CreateLayoutItem(ServerId serverId, IEnumerable<CameraModel> cameras)
        {
            // The sequence is materialized once, so it is enumerated only once below.
            var cameraList = cameras.ToList();
            if (!cameraList.Any())
                return null;

            if (cameraList.Count == 1)
            {
                var viewFrame = CreateCameraViewFrame(serverId, cameraList.First());
                viewFrame.Name = cameraList.First().Name;

                return new ViewGroupLayoutItem(viewFrame, 0);
            }
            else
            {
                cameraList = cameraList.ToList();
                // Columns are the ceiling of the square root, and rows are the count divided by
                // columns, rounded up. Five cameras give 3 columns and 2 rows, and four give 2 by
                // 2. Here these counts only feed the grid's name.
                var columnCount = (int)Math.Ceiling(Math.Sqrt(cameraList.Count));
                var rowCount = (int)Math.Ceiling((double)cameraList.Count / columnCount);

                var gridFrame = new GridViewFrame(null, null, serverId);
                gridFrame.SetCameras(cameraList);
                // Called after SetCameras so the arrangement works on the newly set items.
                gridFrame.ArrangeLayoutItems();

                gridFrame.Name = i18n.FormatUI(P.AutoViewFrame_Name_split, columnCount, rowCount);

                return new ViewGroupLayoutItem(gridFrame, 0);
            }
        }

        /// <summary>
        /// Unlike the camera overload, a single frame still goes into a grid: one frame gives 1
        /// column and 1 row.
        /// </summary>
        public static LayoutItem CreateLayoutItem(ServerId serverId, IReadOnlyCollection<ViewFrame> viewFrames)
        {
            if (!viewFrames.Any())
                return null;

            var viewFramesList = viewFrames.ToList();
            var columnCount = (int)Math.Ceiling(Math.Sqrt(viewFramesList.Count));
            var rowCount = (int)Math.Ceiling((double)viewFramesList.Count / columnCount);

            var gridFrame = new GridViewFrame(null, null, serverId);
            gridFrame.SetViewFrames(viewFramesList);
            gridFrame.ArrangeLayoutItems();

            gridFrame.Name = i18n.FormatUI(P.AutoViewFrame_Name_split, columnCount, rowCount);

            return new ViewGroupLayoutItem(gridFrame, 0);
        }

        /// <summary>
        /// Folder frames are dropped. The first remaining item's server id is used for the whole
        /// grid, even if later items come from other servers.
        /// </summary>
        public static LayoutItem CreateLayoutItemFromItems(IEnumerable<NavigationItem> items)
        {
            var viewModels = items.Where(navigationItem => navigationItem.ViewFrame is not FolderViewFrame).ToList();
            if (!viewModels.Any())
                return null;

            return CreateLayoutItem(viewModels.First().LayoutItem.ServerId, new ReadOnlyCollection<ViewFrame>(viewModels.Select(v => v.ViewFrame).ToList()));
        }

        private static CameraViewFrame CreateCameraViewFrame(ServerId serverId, CameraModel camera)
        {
            var viewFrame = new CameraViewFrame(serverId);
            viewFrame.Camera = camera;

            return viewFrame;
        }
    }
}
