#region

using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;
using Telvonex.ClientCommunication.Prism;
using Telvonex.Core.Logging;
using Telvonex.MediaStreaming;
using Telvonex.UI.UIDispatcher;
using CA.Core.OS;
using Client.Common.Cache;
using Client.Common.Cameras.Process;
using WindowsClientApi.Video.Cameras;
using CalriRix;
using Client.Recording.StreamBuffer;

#endregion

namespace Client.Recording.WorkspaceRecordings.Export.Private
{
	public static class AsfExporter
	{
		/// <summary>
		/// File buffering is turned off only on systems older than Vista.
		/// </summary>
		private static bool DoNotUseFileBuffering
		{
			get { return Environment.OSVersion.Version < WindowsVersion.WindowsVistaVersion; }
		}

		/// <summary>
		/// Export request with a digital signature.
		/// </summary>
		/// <param name="exportRequest"></param>
		/// <param name="streamBuffer"></param>
		/// <param name="shouldStop">Should be true to stop the export.
		/// It has been intentionally passed by reference. The caller may want to change the value while this method is executing.
		/// Several corresponding objects or fields are therefore written.
		/// </param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#", Justification = "Suppressed since the argument shouldStop must be passed by\r\n\t\t\t\treference since it's value can be changed by external code while this method is\r\n\t\t\t\texecuting.")]
		public static void ExportWithSignature(AsfExportRequest exportRequest,
			IStreamBuffer streamBuffer,
			ref long shouldStop,
            IDispatcherService dispatcherService,
			string password = "")
		{
			ExportInternal(exportRequest, streamBuffer, ref shouldStop, true, dispatcherService, password);
		}

		/// <summary>
		/// Export request without a digital signature.
		/// </summary>
		/// <param name="exportRequest"></param>
		/// <param name="streamBuffer"></param>
		/// <param name="shouldStop">Should be true to stop the export.
		/// It has been intentionally passed by reference. The caller may want to change the value while this method is executing.
		/// Several corresponding objects or fields are therefore written.
		/// </param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#", Justification = "Suppressed since the argument shouldStop must be passed by\r\n\t\t\t\treference since it's value can be changed by external code while this method is\r\n\t\t\t\texecuting.")]
        public static void Export(AsfExportRequest exportRequest, 
            IStreamBuffer streamBuffer, 
            ref long shouldStop,
            IDispatcherService dispatcherService)
		{
			ExportInternal(exportRequest, streamBuffer, ref shouldStop, false, dispatcherService);
		}

		/// <summary>
		/// Does the work for Export and ExportWithSignature.
		/// </summary>
		/// <param name="exportRequest"></param>
		/// <param name="streamBuffer"></param>
		/// <param name="shouldStop">Should be true to stop the export.
		/// It has been intentionally passed by reference. The caller may want to change the value while this method is executing.
		/// Several corresponding objects or fields are therefore written.
		/// </param>
		/// <param name="addSignature"></param>
		/// <param name="password"></param>
		[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1045:DoNotPassTypesByReference", MessageId = "2#", Justification = "Suppressed since the argument shouldStop must be passed by\r\n\t\t\t\treference since it's value can be changed by external code while this method is\r\n\t\t\t\texecuting.")]
		private static void ExportInternal(AsfExportRequest exportRequest,
			IStreamBuffer streamBuffer,
			ref long shouldStop,
			bool addSignature,
            IDispatcherService dispatcherService,
			string password = "")
		{
            Log.Info(string.Concat("Exporting to file: ", exportRequest.File));

			var startTimeOffset = -1L;

			// The position comes from the offset into the recording, not an absolute time, so
			// ExportStart must not fall before RecordingStart.
			var position = streamBuffer.RequestTimePosition(exportRequest.ExportStart - exportRequest.RecordingStart, false);

			var headerFrames = streamBuffer.GetHeaderFrames(position);
			// The first header frame supplies the ASF header passed to BeginRecord, so an empty
			// list or a non-ASF first frame fails the export before any file is created.
			if (headerFrames == null || headerFrames.Count < 1 || headerFrames[0].MajorFormat != MajorFormat.Asf)
			{
				exportRequest.ReportStatus(AsfExportStatus.ExportFailed);
				return;
			}

			// Create file writer.
            Log.Debug("Create LanreRen");

			// The writer is a COM object created by CLSID, so it is released with
			// FinalReleaseComObject once recording ends.
			var lanreRen = (LanreRen)Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("FFBCF410-CF16-4391-AB6C-B5613061EDA8")));

			if (!lanreRen.CheckRecordingCapability())
			{
				throw new WmfRuntimeMissingException();
			}

			if (addSignature && !string.IsNullOrEmpty(password))
			{
				lanreRen.SignaturePassword = password;
			}

			lanreRen.AddSignature = addSignature;

			// Set dewarp attributes.
            var dewarpAttributes = dispatcherService.DispatchOnUIThread(() =>
                GetDewarpAttributes(exportRequest));

			// Tilt orientation is always written, while the fisheye attributes are written only
			// for cameras that support dewarp.
			lanreRen.AttributeStore.Set("Telvonex/TiltOrientation", dewarpAttributes.TiltOrientation);
			if (dewarpAttributes.SupportsDewarp)
			{
				lanreRen.AttributeStore.Set("Telvonex/IsFisheye", true);
				lanreRen.AttributeStore.Set("Telvonex/LensProfile", dewarpAttributes.NormalizedLensParameters);
				lanreRen.AttributeStore.Set("Telvonex/CameraId", dewarpAttributes.UniqueId);
			}

			if (DoNotUseFileBuffering)
			{
                Log.Info("Do not use file buffering since OS is older then Vista");

				lanreRen.Options = (uint)AFW_RECORD_OPTIONS.AFW_DO_NOT_USE_FILE_BUFFERING;
			}

            Log.Debug("Begin to write export file");

			lanreRen.BeginRecord(exportRequest.File, headerFrames[0].GetData());

			// The last video frame among the headers is held back and written as the first sample,
			// so the file opens on a decodable picture.
			MediaFrame lastKeyFrame = null;
			foreach (var frame in headerFrames)
			{
				if (frame.MajorFormat == MajorFormat.Video)
				{
					lastKeyFrame = frame;
				}
			}

			// Write data.
			IList<MediaFrame> dataFrames;
			bool retVal = false;
			while (true)
			{
				// The caller can set shouldStop to 1 from another thread at any time;
				// Interlocked.Read gives an atomic read of the 64-bit value. It is checked only
				// between batches of frames.
				if (Interlocked.Read(ref shouldStop) == 1)
				{
					retVal = true;
					break;
				}

				dataFrames = streamBuffer.GetNextFrame(position);
				// An empty or null batch means the buffer has no more data, which ends the export
				// as a success.
				if (dataFrames == null || dataFrames.Count < 1)
				{
					break;
				}

				foreach (var frame in dataFrames)
				{
					// Sample times are relative to the first frame written, so a frame at 10:00:02
					// in an export starting at 10:00:00 gets two seconds, that is 20,000,000
					// ticks.
					if (startTimeOffset == -1)
					{
						startTimeOffset = frame.StartTime.Ticks;
					}

					if (lastKeyFrame != null)
					{
						lanreRen.WriteStreamSample((ushort)AFW_STREAM_TYPE.AFW_STREAMHANDLE_VIDEO,
							Convert.ToUInt64(frame.StartTime.Ticks - startTimeOffset),
							1, //All frames should be flagged sync points.
							lastKeyFrame.GetData());
						lastKeyFrame = null;
					}

					// This break leaves only the inner loop, so the outer loop keeps fetching
					// batches until the buffer runs dry or a stop is requested.
					if (frame.StartTime > exportRequest.ExportEnd)
						break;

					// Every frame that is not metadata, audio included, is written to the video
					// stream.
					var frameType = (frame.MajorFormat == MajorFormat.Metadata) ? AFW_STREAM_TYPE.AFW_STREAMHANDLE_METADATA : AFW_STREAM_TYPE.AFW_STREAMHANDLE_VIDEO;
					lanreRen.WriteStreamSample((ushort)frameType,
						Convert.ToUInt64(frame.StartTime.Ticks - startTimeOffset),
						frame.IsSyncPoint ? (uint)1 : (uint)0,
						frame.GetData());

					exportRequest.ReportProgress(frame.StartTime);
				}
			}

			Log.Debug("End the export");

			lanreRen.EndRecording();

			Log.Debug("Release unmanaged resources");

			Marshal.FinalReleaseComObject(lanreRen);

			streamBuffer.FlushBuffer();

			// A canceled export leaves a partial file, which is deleted only after the writer has
			// closed and released it.
			if (retVal)
			{
				System.IO.File.Delete(exportRequest.File);
				exportRequest.ReportStatus(AsfExportStatus.ExportCanceled);

                Log.Info(string.Concat("Export canceled. File: ", exportRequest.File));
			}
			else
			{
				exportRequest.ReportStatus(AsfExportStatus.SuccessfullyExported);

                Log.Info(string.Concat("Export succeeded. File: ", exportRequest.File));
			}
		}

		/// <summary>
		/// Must run on the UI thread because it uses the service locator and the camera cache. The
		/// camera id is formed as serial number and video source, for example "ABC123-1".
		/// </summary>
		private static DewarpAttributes GetDewarpAttributes(AsfExportRequest exportRequest)
		{
			var cameraId = exportRequest.Recording.Camera.Id;
			var serverId = exportRequest.Recording.Camera.ServerId;
			var cacheService = ServiceLocator.Get<ICacheService>();
			var cameraCache = cacheService.GetCache<Client.Common.ICameraCache>(serverId);
			var camera = cameraCache.FindById(cameraId);

			var studioCameraId = string.Format(CultureInfo.InvariantCulture, "{0}-{1}", camera.Device.SerialNumber, camera.VideoSource);

			var tilt = camera.Capabilities.TiltOrientation;
			var supportsDewarp = camera.Capabilities.SupportsDewarp;
			if (camera.Capabilities.LensParameters != null)
			{
				return new DewarpAttributes(studioCameraId, tilt, supportsDewarp,
					camera.Capabilities.LensParameters.RadialDistortionX,
					camera.Capabilities.LensParameters.RadialDistortionY,
					camera.Capabilities.LensParameters.RadialDistortionZ);
			}
			else
			{
				return new DewarpAttributes(studioCameraId, tilt);
			}
		}
	}
}
