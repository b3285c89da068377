/*
 * Keeps a per-camera cache of resolution weights, the pixel counts for the high, medium and low
 * profiles, keyed by server id and camera id. Get returns the cached entry and creates an empty
 * one on first request, so callers hold an object that later refreshes update in place.
 * RefreshAsync goes through an aggregated fetch helper that calls FetchMediaProfilesAsync with a
 * list of cameras. That method queries the media profile facade, matches each profile back to its
 * camera and writes weights into the shared entries. The dictionary is locked wherever it is read
 * or written, since both paths use it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Client.Common.Cameras.Data;
using WindowsClientApi.Streaming.MediaStreaming;
using Telvonex.UI.UIDispatcher;
using WindowsClientApi.Common;
using IMediaProfileFacade = WindowsClientApi.Streaming.MediaStreaming.IMediaProfileFacade;
using TextImageResolutionTypeDto = WindowsClientApi.Streaming.MediaStreaming.TextImageResolution;

namespace Client.Common.MediaStreaming.Private
{
    [SingleInstance]
    internal class StoredResolutionService : IStoredResolutionService
    {
        private readonly IMediaProfileFacade mediaProfileFacade;
        /// <summary>
        /// Its FetchFunc is FetchMediaProfilesAsync, which receives cameras as a list and returns
        /// an entry per matched camera.
        /// </summary>
        private readonly AggregatedFetchHelper<CameraModel, StoredResolutions> aggregatedHelper;

        /// <summary>
        /// Entries are never removed; the same instance is returned by Get and mutated by each
        /// fetch.
        /// </summary>
        private readonly IDictionary<string, StoredResolutions> storedResolutions = new Dictionary<string, StoredResolutions>();

        public StoredResolutionService(IDispatcherService dispatcherService, IMediaProfileFacade mediaProfileFacade)
        {
            this.mediaProfileFacade = mediaProfileFacade;
            this.aggregatedHelper = new AggregatedFetchHelper<CameraModel, StoredResolutions>(dispatcherService)
            {
                FetchFunc = this.FetchMediaProfilesAsync
            };
        }

        /// <summary>
        /// Get cached <see cref="StoredResolutions"/>, always returns a <see cref="StoredResolutions"/>
        /// </summary>
        public StoredResolutions Get(CameraModel camera)
        {
            // A null camera gets a fresh object that is not cached.
            if (camera == null)
                return new StoredResolutions();

            var key = GetKey(camera);
            lock (this.storedResolutions)
            {
                // Lookup and insert happen under one lock, so two callers for the same camera
                // share one instance.
                if (!this.storedResolutions.TryGetValue(key, out var storedResolution))
                {
                    storedResolution = new StoredResolutions();
                    this.storedResolutions.Add(key, storedResolution);
                }
                return storedResolution;
            }
        }

        /// <summary>
        /// Refresh stored resolutions. Only one fetch will occur although this method can be called multiple times
        /// </summary>
        public async Task<bool> RefreshAsync(CameraModel camera)
        {
            // Returns true when the helper yields a non-null value for this camera.
            return await this.aggregatedHelper.FetchAsync(camera) != null;
        }

        private async Task<IDictionary<CameraModel, StoredResolutions>> FetchMediaProfilesAsync(IReadOnlyList<CameraModel> cameras)
        {
            var result = new Dictionary<CameraModel, StoredResolutions>();

            // Cameras without an id or marked removed are skipped; if none remain, no request is
            // made and the result is empty.
            var camerasToFetch = cameras
                .Where(camera => camera.Id.HasValue && !camera.IsRemoved)
                .ToList();
            if (!camerasToFetch.Any())
                return result;

            // A single batched request with the server id and id of each camera, made without
            // cancellation.
            var cameraMediaProfilesDtos = await this.mediaProfileFacade.GetCameraMediaProfilesAsync(camerasToFetch.Select(c => new IdDto(c.ServerId, c.Id.Value)).ToList(), System.Threading.CancellationToken.None);

            if (cameraMediaProfilesDtos == null)
                return result;

            foreach (var profile in cameraMediaProfilesDtos)
            {
                // Profiles are matched by comparing DbId values built from the camera and from the
                // profile's camera and server ids; profiles with no match are ignored.
                var camera = camerasToFetch.FirstOrDefault(c => (DbId)new CameraId(c) == (DbId)new CameraId(profile.CameraId, profile.ServerId));
                if (camera != null)
                {
                    var key = GetKey(camera);
                    lock (this.storedResolutions)
                    {
                        if (!this.storedResolutions.TryGetValue(key, out var storedResolution))
                        {
                            storedResolution = new StoredResolutions();
                            this.storedResolutions.Add(key, storedResolution);
                        }
                        // Each level's previous weight is passed as the fallback used when the
                        // profile has no resolution.
                        storedResolution.High = GetWeight(profile.HighProfile, storedResolution.High);
                        storedResolution.Medium = GetWeight(profile.MediumProfile, storedResolution.Medium);
                        storedResolution.Low = GetWeight(profile.LowProfile, storedResolution.Low);

                        // Add throws if the response holds two profiles for the same camera.
                        result.Add(camera, storedResolution);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Example: ServerId 2 and Id 15 give "2:15".
        /// </summary>
        private static string GetKey(DatabaseModel model)
        {
            return string.Format(CultureInfo.InvariantCulture, "{0}:{1}", model.ServerId, model.Id);
        }

        /// <summary>
        /// A missing profile or video profile gives null and clears the weight, and a missing
        /// resolution keeps the previous weight. A numeric resolution gives width times height, so
        /// 1920x1080 gives 2073600. Other resolution types give null.
        /// </summary>
        private static int? GetWeight(CameraMediaProfileDto? dto, int? defaultWeight)
        {
            if (dto?.VideoProfile == null)
                return null;

            if (dto.VideoProfile.Resolution == null)
                return defaultWeight;

            if (dto.VideoProfile.Resolution is NumericImageResolutionDto numeric)
                return numeric.Width * numeric.Height;
            if (dto.VideoProfile.Resolution is TextImageResolutionDto text)
                switch (text.Value)
                {
                    // Named resolutions map to fixed pixel counts; QCif gives 176*144 = 25344.
                    case TextImageResolutionTypeDto.QCif:
                        return 176 * 144;
                    case TextImageResolutionTypeDto.Cif:
                        return 352 * 288;
                    case TextImageResolutionTypeDto.TwoCif:
                        return 704 * 288;
                    case TextImageResolutionTypeDto.FourCif:
                    // FourCif and TwoCifExp share 704*576 = 405504.
                    case TextImageResolutionTypeDto.TwoCifExp:
                        return 704 * 576;
                    case TextImageResolutionTypeDto.D1:
                        return 720 * 576;
                    default:
                        // Any unlisted named value throws, and the exception leaves the fetch
                        // uncaught.
                        throw new ArgumentOutOfRangeException(nameof(dto));
                }

            return null;
        }
    }
}
