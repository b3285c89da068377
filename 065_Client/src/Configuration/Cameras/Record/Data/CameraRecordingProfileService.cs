/*
 * Fetches recording profiles for cameras through a facade, turning each camera id into an IdDto
 * made of its server id and database id. One overload hands the results straight to the caller's
 * sink. The other collects them into a locked list, then waits for the remote results to finish
 * posting or for a ten-minute delay, whichever comes first. It returns the list, or throws a
 * TimeoutException that reports how many profiles arrived.
 */
using System.Diagnostics.CodeAnalysis;
using Telvonex.Core;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;
using CA.Core.Remoting;
using Client.Common;
using WindowsClientApi.Common;
using WindowsClientApi.Video.Recording;
using WindowsClientApi.Video.Cameras;
using WindowsClientApi.Video.Bookmarks;

namespace Client.Configuration.Cameras.Record.Data;

[SingleInstance]
internal sealed class CameraRecordingProfileService : ICameraRecordingProfileService
{
	readonly ICameraRecordingProfileFacade cameraRecordingDataFacade;


	public CameraRecordingProfileService([NotNull] ICameraRecordingProfileFacade cameraRecordingDataFacade)
	{
		// A null facade is rejected here, so the methods below use the field without checking it.
		Parameter.RequiresNotNull(cameraRecordingDataFacade);
		this.cameraRecordingDataFacade = cameraRecordingDataFacade;
	}


	/// <summary>
	/// Gets the recording profile for the specified cameras.
	/// </summary>
	public async Task GetRecordingProfileAsync(
		IReadOnlyList<CameraId> cameraIds,
		IResults<CameraRecordingProfileDto> results,
		CancellationToken ct
	)
	{
		// A null or empty list returns at once and never calls the facade.
		if (cameraIds == null || !cameraIds.Any())
		{
			return;
		}

		// ServerId is read with a null-forgiving Value, so each camera id must carry a server id.
		var cameras = cameraIds.Select(id => new IdDto(id.ServerId!.Value, id.DatabaseId)).ToList();

		await this.cameraRecordingDataFacade.GetRecordingProfilesAsync(cameras, results, ct);
	}


	/// <summary>
	/// Gets the recording profile for the specified cameras.
	/// </summary>
	public async Task<IReadOnlyList<CameraRecordingProfileDto>> GetRecordingProfileAsync(
		IReadOnlyList<CameraId> cameraIds,
		CancellationToken ct
	)
	{
		if (cameraIds == null || !cameraIds.Any())
		{
			return [];
		}

		var results = new List<CameraRecordingProfileDto>();
		// This count is used only in the timeout message, for example "Received 3/5".
		var expectedCount = cameraIds.Count;

		var remoteResults = new RemoteResults<CameraRecordingProfileDto>(dto =>
		{
			// The lock guards the list between the posting callback and the count read after a
			// timeout.
			lock (results)
			{
				results.Add(dto);
			}
		});

		var cameras = cameraIds.Select(id => new IdDto(id.ServerId!.Value, id.DatabaseId)).ToList();

		await this.cameraRecordingDataFacade.GetRecordingProfilesAsync(cameras, remoteResults, ct);

		// The list is returned only after posting finishes, not as soon as the facade call
		// returns.
		var whenPostedTask = remoteResults.WhenPostedAsync(ct);
		// Both tasks share ct, so cancellation can end either one first. If the delay wins after
		// cancellation, the cancellation is rethrown rather than reported as a timeout.
		var timeoutTask = Task.Delay(TimeSpan.FromMinutes(10), ct);
		var completedTask = await Task.WhenAny(whenPostedTask, timeoutTask).ConfigureAwait(false);

		if (completedTask == timeoutTask)
		{
			ct.ThrowIfCancellationRequested();
			int receivedCount;
			lock (results)
			{
				receivedCount = results.Count;
			}

			throw new TimeoutException($"Timeout waiting for camera recording data. Received {receivedCount}/{expectedCount}");
		}

		// Awaiting the finished task rethrows any exception or cancellation it ended with.
		await whenPostedTask.ConfigureAwait(false);
		// The list holds the profiles in the order they were posted.
		return results;
	}
}
