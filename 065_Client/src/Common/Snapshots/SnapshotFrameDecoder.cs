/*
 * Decodes a snapshot's media frames into an immutable bitmap source tagged with the camera's
 * database id. It owns the decoder it wraps.
 */
namespace Client.Common.Snapshots
{
	using System;
	using Telvonex.Core.Logging;
	using Client.Common.FrameDecoding;

	internal class SnapshotFrameDecoder : IDisposable
	{
		private readonly Decoder decoder;
		private bool isDisposed;

		public SnapshotFrameDecoder(Decoder decoder)
		{
			this.decoder = decoder;
		}

		~SnapshotFrameDecoder()
		{
			this.Dispose(false);
		}

		public SnapshotBitmap CreateSnapshotBitmap(SnapshotMediaFrame snapshotMediaFrame, FrameTransformConfiguration frameTransformConfiguration = null)
		{
			System.Windows.Media.Imaging.BitmapSource decodedFrame = null;

			if (this.isDisposed)
			{
				// After disposal, a result with a null image is returned instead of decoding.
				return new SnapshotBitmap(snapshotMediaFrame.CameraId.DatabaseId, null);
			}

			// The raw bitmap is disposed once converted; a failed decode leaves decodedFrame null.
			using (System.Drawing.Bitmap rawImage = this.decoder.TryDecode(snapshotMediaFrame.MediaFrames, frameTransformConfiguration))
			{
				if (rawImage != null)
				{
					decodedFrame = FrameDecoding.Convert.ToImmutableBitmapSource(rawImage);
				}
			}

			return new SnapshotBitmap(snapshotMediaFrame.CameraId.DatabaseId, decodedFrame);
		}

		public void Dispose()
		{
			this.Dispose(true);
			GC.SuppressFinalize(this);
		}

		private void Dispose(bool disposing)
		{
			if (this.isDisposed)
			{
				return;
			}

			// The decoder is disposed only on an explicit Dispose, not from the finalizer.
			if (disposing)
			{
				this.decoder.Dispose();
			}

			this.isDisposed = true;
		}
	}
}
