/*
 * Runs video frames one at a time through a DirectX media object encoder and writes each result
 * into a single reusable output buffer. Encode hands the input to the encoder and then pulls one
 * output buffer back. Dispose frees the encoder's streaming resources and releases the COM object,
 * and the managed buffer is disposed only on an explicit Dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using AcsCore.FrameDecoding;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.FrameDecoding.DirectXMediaObject;
using Telvonex.MediaStreaming;

namespace AcsCore.FrameEncoding
{
  public class FrameEncoder : IDisposable
  {
    private readonly ILog log = Log.Create();
    private readonly IMediaObject telvonexVideoEncoder;
    private bool isDisposed;
    private MediaBuffer outputBuffer;

    /// <summary>
    /// Returns the same outputBuffer instance on every call, so the next Encode overwrites its
    /// contents; callers must consume or copy the data before encoding again.
    /// </summary>
    public IMediaBuffer Encode(MediaFrame mediaFrame, IMediaBuffer inputBuffer)
    {
      Parameter.RequiresNotNull(mediaFrame, nameof(mediaFrame));
      ThrowIfDisposed();
      MediaObjectUtility.ProcessDmoInput(telvonexVideoEncoder, inputBuffer, mediaFrame);

      // The encoder is driven with a single output stream, so a one-element array is passed with a
      // count of 1, and the shared buffer is its target.
      var processOutputArray = new DmoOutputDataBuffer[1];
      processOutputArray[0].buffer = outputBuffer;

      Utility.ThrowExceptionForHResult(
        telvonexVideoEncoder.ProcessOutput(Flags.DmoProcessOutputs.None, 1, processOutputArray, out _),
        "Failed processing output");

      return outputBuffer;
    }

    public void Dispose()
    {
      Dispose(true);

      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Managed resources are touched only when this is called from Dispose(). The COM cleanup runs
    /// in both cases, and the isDisposed flag makes a second call do nothing.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
      if (!isDisposed)
      {
        if (disposing)
        {
          DisposeManagedResources();
        }

        DisposeUnmanagedResources();

        isDisposed = true;
      }
    }

    private void InitializeOutputBuffer()
    {
      Utility.ThrowExceptionForHResult(telvonexVideoEncoder.GetOutputSizeInfo(0, out uint minimumBufferSize, out _),
        "Failed to allocate output buffer");


      log.Debug($"Minimum output buffer size: {CA.Core.Text.DataSizeToString.GetByteSizeText(minimumBufferSize)}");
      outputBuffer = new MediaBuffer(minimumBufferSize);
    }

    private void DisposeManagedResources()
    {
      if (outputBuffer != null)
      {
        outputBuffer.Dispose();
        outputBuffer = null;
      }
    }

    /// <summary>
    /// Streaming resources are freed before the reference is released, because the COM object can
    /// no longer be called once ReleaseComObject has dropped it.
    /// </summary>
    private void DisposeUnmanagedResources()
    {
      Utility.ThrowExceptionForHResult(telvonexVideoEncoder.FreeStreamingResources(),
        "Failed to free streaming resources");
      Marshal.ReleaseComObject(telvonexVideoEncoder);
    }

    private void ThrowIfDisposed()
    {
      if (isDisposed)
      {
        throw new ObjectDisposedException(GetType().FullName);
      }
    }

    private static AmMediaType ConvertToAmMediaType(IReadOnlyList<byte> videoMediaTypeData)
    {
      var mediaType = new AmMediaType();
      using (var stream = new MemoryStream(videoMediaTypeData.ToArray()))
      using (var reader = new BinaryReader(stream))
      {
        mediaType.majorType = new Guid(reader.ReadBytes(16));
        mediaType.subType = new Guid(reader.ReadBytes(16));
        mediaType.fixedSizeSamples = reader.ReadInt32() > 0;
        mediaType.temporalCompression = reader.ReadInt32() > 0;
        mediaType.sampleSize = reader.ReadInt32();
        mediaType.formatType = new Guid(reader.ReadBytes(16));
        mediaType.unknownPointer = IntPtr.Zero;
        mediaType.formatSize = reader.ReadInt32();

        if (mediaType.formatSize > 0)
        {
          mediaType.formatPointer = Marshal.AllocCoTaskMem(mediaType.formatSize);
          Marshal.Copy(reader.ReadBytes(mediaType.formatSize), 0, mediaType.formatPointer, mediaType.formatSize);
        }
      }

      return mediaType;
    }
  }
}
