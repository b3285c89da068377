using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Common.UserHandling.Dtos;
using ExternalApi.AcsApi.Services.Views.Dtos;
using System.Collections.Generic;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.Views
{
    /// <summary>
    /// ACS external API operations related to view task.
    /// </summary>
    [ServiceContract]
    public interface IViewFacade
    {
        /// <summary>
        /// Get views in tree structure.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 6.6.
        /// </remarks>
        /// <param name="securityIdentifier">Identifies a device (client) and a user account. The specified user account must hold appropriate privileges for the returned views to be useful.</param>
        [HttpGet]
        [HttpPost]
        Task<GetViewsResponseDto> GetViewsAsync(SecurityIdentifierDto securityIdentifier, CancellationToken ct);

        /// <summary>
        /// Gets the specified icons.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 6.6.
        /// </remarks>
        /// <param name="iconIds">The identifiers of the icons to get.</param>
        /// <returns>The result.</returns>
        [HttpGet]
        [HttpPost]
        Task<GetIconsResponseDto> GetIconsAsync(IReadOnlyList<string> iconIds, CancellationToken ct);

        /// <summary>
        /// Add a view.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.3.
        /// </remarks>
        /// <param name="view">View to add.</param>
        /// <param name="folderViewId">View folder id.</param>
        [HttpPost]
        Task AddViewAsync(ViewDto view, string folderViewId, CancellationToken ct);

        /// <summary>
        /// Remove a view.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 6.6.
        /// </remarks>
        /// <param name="viewId">The identifier of the view.</param>
        [HttpPost]
        Task RemoveViewAsync(string viewId, CancellationToken ct);

        /// <summary>
        /// Move a view.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.3.
        /// </remarks>
        /// <param name="viewId">The identifier of the view.</param>
        [HttpPost]
        Task MoveViewAsync(string viewId, string folderViewId, int index, CancellationToken ct);

        /// <summary>
        /// Gets the map image.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 6.6.
        /// </remarks>
        /// <param name="mapViewId">The identifier of the view containing the map image.</param>
        /// <returns>The result.</returns>
        [HttpGet]
        [HttpPost]
        Task<GetMapImageResponseDto> GetMapImageAsync(string mapViewId, CancellationToken ct);
    }
}
