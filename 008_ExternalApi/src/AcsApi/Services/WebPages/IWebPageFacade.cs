using Telvonex.Remoting.Common;
using ExternalApi.AcsApi.Common.Range.Dtos;
using ExternalApi.AcsApi.Services.WebPages.Dtos;
using System.ServiceModel;
using System.Threading;
using System.Threading.Tasks;

namespace ExternalApi.AcsApi.Services.WebPages
{
    /// <summary>
    /// Contract for adding and configuring web pages.
    /// </summary>
    [ServiceContract]
    public interface IWebPageFacade
    {
        /// <summary>
        /// Gets a list of existing web pages.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="range">
        /// A range describing the results to include. If you want to page through the results, then
        /// you maintain the state of the range over potentially several calls on this function. So for the first call you
        /// would pass in a range object with From set to 0, and To to some integer, like 10, to fetch the first 10 results.
        /// Then for the next call From would equal 10 and To would be 20 to get the second page with 10 results.
        /// If all results are required in one call, then the hint property on the client can help for providing the total
        /// size of the candidate items to include. If this limitation has been reached, then a tooManyOperationsHint can
        /// be provided by the server.
        /// </param>
        /// <returns>A list of web pages.</returns>
        [HttpGet]
        [HttpPost]
        Task<GetWebPagesResponseDto> GetWebPageListAsync(RangeDto range, CancellationToken ct);

        /// <summary>
        /// Adds a new web page.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="addWebPageRequest">The page to be added.</param>
        /// <returns>The added web page.</returns>
        [HttpPost]
        Task<AddWebPageResponseDto> AddWebPageAsync(AddWebPageRequestDto addWebPageRequest, CancellationToken ct);

        /// <summary>
        /// Updates an existing web page.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="updateWebPageRequest">Contains the new properties of the web page.</param>
        [HttpPost]
        Task UpdateWebPageAsync(UpdateWebPageRequestDto updateWebPageRequest, CancellationToken ct);

        /// <summary>
        /// Remove a web page so they no longer are accessable in ACS.
        /// </summary>
        /// <remarks>
        /// Available from ACS version 7.5.
        /// </remarks>
        /// <param name="removeWebPageRequest">The input data that specifies which page to remove.</param>
        [HttpPost]
        Task RemoveWebPageAsync(RemoveWebPageRequestDto removeWebPageRequest, CancellationToken ct);

        /// <summary>
        /// It serializes addition and update operation of web pages. If the web page does not exists, AddWebPage method will be internally called.
        /// If it exists then UpdateWebPage method will be internally called. 
        /// </summary>
        [HttpPost]
        Task<AddOrUpdateWebPageResponseDto> AddOrUpdateWebPageAsync(AddOrUpdateWebPageRequestDto addOrUpdateWebPageRequest, CancellationToken ct);
    }
}
