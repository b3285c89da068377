/*
 * Uploads a local image file to the server and saves it there as a map image, keeping the returned
 * map image in Result. The upload callback turns the bytes sent so far into a percentage of the
 * file length and posts it as progress.
 */
using System;
using System.IO;
using System.Windows;
using Telvonex.ClientCommunication;
using Telvonex.ClientCommunication.Connection;
using Client.Common.FileTransferring;
using WindowsClientApi.Video;
using WindowsClientApi.Video.LiveViewLayout;

namespace Client.LiveView.Views.Private.Communication
{
	public class UploadMapImageTask : AsyncTask
	{
		private readonly string filePath;
		private long dataByteSize;

		internal UploadMapImageTask(IRemoteServer remoteServer, string filePath)
			: base(remoteServer)
		{
			// Rejected here so the failure shows up at construction time and not later on the
			// worker thread.
			if (filePath == null)
			{
				throw new ArgumentNullException("filePath");
			}

			this.filePath = filePath;
			IsCancelSupported = false;
			EstimatedDuration = TimeSpan.MaxValue;
		}

		public MapImageDto Result { get; set; }

		protected override Telvonex.UI.Modules.Progress.AsyncTaskCompletedEventArgs AsyncTaskWorker()
		{
			using (IServiceHelper<IViewFacade> facade = RemoteServer.GetFacade<IViewFacade>())
			{
				PostProgress(0);
					
				// The file stays open through the upload and the save, and the length is read
				// first so the progress callback has its divisor.
				using (var fileStream = new FileStream(filePath, FileMode.Open, FileAccess.Read))
				{
					dataByteSize = fileStream.Length;

					var uploadId = FileTransfer.UploadFile(RemoteServer, fileStream, OnProgressCallback, null);

					var config = new MapImageConfigurationDto(uploadId, Path.GetFileName(filePath));

					Result = facade.Service.SaveMapImage(config);
				}

				// No error object is passed on either branch, and the cancelled flag only mirrors
				// IsCancelPending.
				return IsCancelPending
						   ? new Telvonex.UI.Modules.Progress.AsyncTaskCompletedEventArgs(null, true, this)
						   : new Telvonex.UI.Modules.Progress.AsyncTaskCompletedEventArgs(null, false, this);
			}
		}

		private void OnProgressCallback(object state, long byteCount)
		{
			// A zero-length file posts no progress, which avoids a division by zero. Multiplying
			// in long before dividing keeps precision: 2,500 of 10,000 bytes gives 100 × 2,500 /
			// 10,000 = 25.
			if (dataByteSize != 0)
			{
				int progress = (int)(100L * byteCount / dataByteSize);
				PostProgress(progress);
			}
		}
	}
}
