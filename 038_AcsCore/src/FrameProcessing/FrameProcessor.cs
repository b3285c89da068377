/*
 * Applies video redaction to frames through a COM image processor that is both a DirectX media
 * object and a redaction controller. The constructor sets the input type, picks a matching RGB32
 * output type, sizes one reusable output buffer and then loads every masking box and key frame.
 * After that, Process passes each frame in and reads the masked image out into that buffer.
 * Dispose releases the buffer and the COM object.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using AcsCore.FrameDecoding;
using Telvonex.Core.Contracts;
using Telvonex.Core.Logging;
using Telvonex.FrameDecoding;
using Telvonex.FrameDecoding.DirectXMediaObject;
using Telvonex.MediaStreaming;

namespace AcsCore.FrameProcessing
{
  public class FrameProcessor : IDisposable
  {
    private readonly IMediaObject telvonexImageProcessor;
    private readonly ILog log = Log.Create();
    private bool isDisposed;
    private MediaBuffer outputBuffer;

    public FrameProcessor(AmMediaType inputMediaType, Resolution resolution, VideoRedactionConfiguration videoRedactionConfiguration)
    {
      Parameter.RequiresNotNull(inputMediaType);

      var imageProcessor = new TelvonexImageProcessorLib.ImageProcessor();
      // Redaction is initialised with the frame size before any media type or box is set, with
      // width and height cast from the resolution to int.
      imageProcessor.InitializeRedacting((int)resolution.Width, (int)resolution.Height);

      // The same COM object is used through two interfaces: redaction settings go through the
      // controller, and frame processing goes through the media object.
      var redactionController = imageProcessor as TelvonexImageProcessorLib.IRedactionController;
      telvonexImageProcessor = imageProcessor as IMediaObject;

      // Set media types
      Utility.ThrowExceptionForHResult(
        telvonexImageProcessor.SetInputType(0, inputMediaType,
          Flags.DmoSetTypes.None), "Failed to set image processor input type");

      // The output type is chosen only after the input type is set, because a DMO's offered output
      // types can depend on its input type. The temporary media type is disposed once it has been
      // applied.
      using (var outputMediaType =
        MediaObjectUtility.GetMatchingOutputMediaType(telvonexImageProcessor, MediaSubtypes.Rgb32))
      {
        Utility.ThrowExceptionForHResult(telvonexImageProcessor.SetOutputType(0, outputMediaType,
            Flags.DmoSetTypes.None),
          "Failed to set image processor output type");
      }

      // The buffer size comes from GetOutputSizeInfo, which reflects the output type just set, so
      // this call has to come after SetOutputType.
      InitializeOutputBuffer();

      // Set redactions
      redactionController.BackgroundMaskingEffect = videoRedactionConfiguration.BackgroundMaskingEffect;

      foreach (var boundingBoxState in videoRedactionConfiguration.BoundingBoxStates)
      {
        // Each box gets an id assigned by the controller, and that id, not the Id in the
        // configuration, is used for its end-point flag and key frames.
        var boxId = redactionController.CreateBoundingBox(boundingBoxState.MaskingEffect);
        redactionController.SetBoundingBoxHasEndPoint(boxId, boundingBoxState.HasEndPoint ? 1 : 0);

        foreach (var keyFrameState in boundingBoxState.KeyFrameStates)
        {
          // Key frame times are passed as DateTime ticks (100 ns units), and positions and sizes
          // are narrowed from double to float.
          redactionController.AddOrReplaceKeyFrame(boxId, keyFrameState.TimeStamp.Ticks,
            (float)keyFrameState.PositionX, (float)keyFrameState.PositionY, (float)keyFrameState.SizeX,
            (float)keyFrameState.SizeY);
        }
      }
    }

    /// <summary>
    /// Returns the shared outputBuffer each time, so a frame's masked image stays valid only until
    /// the next Process call.
    /// </summary>
    public IMediaBuffer Process(MediaFrame mediaFrame, IMediaBuffer inputBuffer)
    {
      Parameter.RequiresNotNull(mediaFrame, nameof(mediaFrame));
      ThrowIfDisposed();
      MediaObjectUtility.ProcessDmoInput(telvonexImageProcessor, inputBuffer, mediaFrame);

      var processOutputArray = new DmoOutputDataBuffer[1];
      processOutputArray[0].buffer = outputBuffer;

      Utility.ThrowExceptionForHResult(
        telvonexImageProcessor.ProcessOutput(Flags.DmoProcessOutputs.None, 1, processOutputArray, out _),
        "Failed processing output");

      return outputBuffer;
    }

    public void Dispose()
    {
      Dispose(true);

      GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Only an explicit Dispose() frees the managed buffer, while the COM object is released either
    /// way; the isDisposed flag turns repeated calls into no-ops.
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
      Utility.ThrowExceptionForHResult(telvonexImageProcessor.GetOutputSizeInfo(0, out uint minimumBufferSize, out _),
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

    private void DisposeUnmanagedResources()
    {
      Marshal.ReleaseComObject(telvonexImageProcessor);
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
