/*
 * Keeps local files for map images downloaded from a server, keyed by the image's database id in a
 * dictionary shared by all instances. A request first reuses the recorded file when its MD5 hash
 * matches the image's checksum. Otherwise the image data is downloaded through the remote service,
 * written to a temp file, and that path replaces the recorded one. When no usable file can be
 * produced, the request ends in NoMapImageException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Threading.Tasks;
using Telvonex.ClientCommunication.Servers;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using CA.Core.IO;
using CA.Core.FileSystem;
using Client.Common;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.Process;
using Client.LiveView.WorkspaceLiveView;
using NoMapImageException = Client.Views.Map.NoMapImageException;

namespace Client.LiveView.Views.Private.Process
{
    internal class ViewMapImageCache : IViewMapImageCache
    {
        private readonly ILiveViewRemoteService liveViewRemoteService;
        /// <summary>
        /// Static, so a path recorded through one instance is seen by every instance.
        /// </summary>
        private static readonly IDictionary<int, string> FilePaths = new Dictionary<int, string>();

        public ViewMapImageCache(ILiveViewRemoteService liveViewRemoteService)
        {
            this.liveViewRemoteService = liveViewRemoteService;
        }

        /// <summary>
        /// Throws when the image or its id is null. A recorded path that fails verification, for
        /// example because the file is gone or the image's checksum no longer matches, leads to a
        /// new download.
        /// </summary>
        public async Task<string> CachedImagePathAsync(IViewModelBase owner, ServerId serverId, MapImage mapImage)
        {
            if (mapImage == null || mapImage.Id == null)
            {
                throw new NoMapImageException("The map image DO is either null or refers to a null database id.");
            }

            if (FilePaths.ContainsKey(mapImage.Id.Value))
            {
                var currentFilePath = FilePaths[mapImage.Id.Value];
                if (VerifyMapImage(mapImage, currentFilePath))
                {
                    return currentFilePath;
                }
            }

            // Each download writes a new temp file; the earlier file for the same id is not
            // deleted here.
            var filePath = await LoadMapImageFromServerAsync(owner, serverId, mapImage);
            if (string.IsNullOrEmpty(filePath))
            {
                throw new NoMapImageException("Could not load map image from server.");
            }

            FilePaths[mapImage.Id.Value] = filePath;
            return filePath;
        }

        /// <summary>
        /// Returns null when the service gives no data or the write fails, and CachedImagePathAsync
        /// turns that into an exception.
        /// </summary>
        private async Task<string> LoadMapImageFromServerAsync(IViewModelBase owner, ServerId serverId, MapImage mapImage)
        {
            var mapImageDto = DtoDOConverter.ConvertToDto(mapImage);
            var imageData = await liveViewRemoteService.DownloadMapImageDataAsync(owner, serverId, mapImageDto);
            if (imageData != null)
            {
                // GetTempFileName creates an empty file. When an extension is appended, for
                // example .png, the data goes to that name plus .png instead.
                var tempFileName = Path.GetTempFileName();
                var originalFileName = mapImage.FileName;
                // Only the extension comes from the original file name; without one the data is
                // saved under the temp file name alone.
                if (!string.IsNullOrEmpty(originalFileName))
                {
                    var extension = Path.GetExtension(originalFileName);
                    if (!string.IsNullOrEmpty(extension))
                    {
                        tempFileName += extension;
                    }
                }

                if (SaveByteArrayToFile(imageData, tempFileName))
                {
                    return tempFileName;
                }
            }

            return null;
        }

        /// <summary>
        /// A null checksum, a missing file, a length mismatch or a read error all count as not
        /// verified, which makes the caller download again.
        /// </summary>
        private static bool VerifyMapImage(MapImage mapImage, string currentImageSourceUri)
        {
            if (mapImage == null)
            {
                return false;
            }

            if (mapImage.Checksum == null || currentImageSourceUri == null || !File.Exists(currentImageSourceUri))
            {
                return false;
            }

            try
            {
                using (var stream = new FileStream(currentImageSourceUri, FileMode.Open, FileAccess.Read))
                {
                    var buffer = new byte[(int)stream.Length];
                    stream.Read(buffer, 0, (int)stream.Length);

                    var hashGenerator = new MD5CryptoServiceProvider();
                    var tempChecksum = hashGenerator.ComputeHash(buffer);

                    if (mapImage.Checksum.Length != tempChecksum.Length)
                    {
                        return false;
                    }

                    // True when no byte position differs; the lengths were already checked equal.
                    return !mapImage.Checksum.Where((t, index) => t != tempChecksum[index]).Any();
                }
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Error("Not authorized to open file for reading. " + e);
            }
            catch (IOException e)
            {
                Log.Error("IO error occured. " + e);
            }

            return false;
        }

        /// <summary>
        /// Returns false, with a log entry, on null data, an invalid path or an access or IO error;
        /// it returns true only after the write.
        /// </summary>
        private static bool SaveByteArrayToFile(byte[] fileData, string newFilePath)
        {
            if (fileData == null)
            {
                Log.Error("File byte array is null.");
                return false;
            }

            if (FileUtilities.IsInvalidFilePath(newFilePath))
            {
                Log.Error("Invalid file path: {0}", newFilePath);
                return false;
            }

            try
            {
                // OpenWrite opens an existing file without truncating it. For an unextended temp
                // path, the empty file made by GetTempFileName is written from the start.
                using (var stream = System.IO.File.OpenWrite(newFilePath))
                {
                    stream.Write(fileData, 0, fileData.Length);
                    return true;
                }
            }
            catch (UnauthorizedAccessException e)
            {
                Log.Error("Not authorized to open file for writing. " + e);
            }
            catch (IOException e)
            {
                Log.Error("IO error occured. " + e);
            }

            return false;
        }
    }
}
