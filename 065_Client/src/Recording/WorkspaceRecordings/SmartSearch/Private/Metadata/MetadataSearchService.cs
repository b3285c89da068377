/*
 * Runs a metadata smart search on one server through an injected facade and passes the streamed
 * output back to the caller. The configuration and interval are first converted to a criteria DTO.
 * Two remote result sinks are then built. One turns raw progress fractions into whole percentages
 * for the progress reporter. The other wraps each partial result DTO as a SmartSearchResult for
 * the partial result sink. Parse and communication failures from the facade are logged and
 * rethrown as MetadataSearchException, so callers handle a single exception type.
 */
using System;
using System.Threading;
using System.ServiceModel;
using System.Threading.Tasks;

using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.Core.Threading;

using Client.Common;

using WindowsClientApi.Common;
using WindowsClientApi.Video.Metadata;
using WindowsClientApi.VideoSourceHandling.Metadata;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private.Metadata
{
	public class MetadataSearchService : IMetadataSearchService
	{
		private readonly IMetadataSmartSearchFacade metadataSmartSearchFacade;

		public MetadataSearchService(IMetadataSmartSearchFacade metadataSmartSearchFacade)
		{
			Parameter.RequiresNotNull(metadataSmartSearchFacade, nameof(metadataSmartSearchFacade));

			this.metadataSmartSearchFacade = metadataSmartSearchFacade;
		}

		public async Task SearchAsync(SmartSearchConfiguration configuration, SearchInterval searchInterval, IPartialResult<SmartSearchResult> partialResult, Telvonex.Core.Threading.IProgress<int> progress, CancellationToken ct)
		{
			Parameter.RequiresNotNull(configuration);

			SmartSearchCriteriaDto searchCriteria = Converter.ToSmartSearchCriteriaDto(configuration, searchInterval);

			IRemoteResults<MetadataSmartSearchProgressResultDto> remoteProgress = new CA.Core.Remoting.RemoteResults<MetadataSmartSearchProgressResultDto>(p =>
			{
				// A null progress reporter is allowed; the update is then dropped.
				progress?.Report(ConvertToPercent(p.Progress));
			});

			// Made on the caller's (UI) thread, so each result is handed to it there: the results list is bound.
			IRemoteResults<MetadataSmartSearchPartialResultDto> remoteResults = new CA.Core.Remoting.RemoteResultsUI<MetadataSmartSearchPartialResultDto>(p =>
			{
				// Camera and server ids from the DTO are combined into one CameraId, so each
				// result names its source camera on its server.
				partialResult?.Report(new SmartSearchResult(new CameraId(p.CameraId, new Telvonex.ClientCommunication.Servers.ServerId(p.ServerId)), p.MetadataSmartSearchResult.StartTime, p.MetadataSmartSearchResult.EndTime));
			});

			try
			{
				await metadataSmartSearchFacade.SearchAsync(configuration.ServerId, searchCriteria, remoteResults, remoteProgress, ct);
			}
			catch (MetadataXmlParseDtoException exception)
			{
				Log.Warn(exception);
				// Only the message reaches the caller; the caught exception is written to the log.
				throw new MetadataSearchException("Exception occured in metadata search.");
			}
			catch (CommunicationException exception)
			{
				Log.Warn("Failed to perform metadata smart search. {0}", exception);
				throw new MetadataSearchException("Communication with server timed out.");
			}
		}

		/// <summary>
		/// Floors a fraction to a whole percent: 0.257 gives floor(25.7) = 25, and 1.0 gives 100.
		/// </summary>
		private static int ConvertToPercent(double value) => Convert.ToInt32(Math.Floor(value * 100));
	}
}
