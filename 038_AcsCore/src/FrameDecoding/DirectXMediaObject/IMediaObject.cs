/*
 * Declares the managed view of a native media-object COM interface used in frame decoding. Media
 * types are negotiated through the Get and Set type methods, data enters through ProcessInput as
 * IMediaBuffer objects, and results leave through ProcessOutput into DmoOutputDataBuffer entries.
 */
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using AcsCore.FrameDecoding.DirectXMediaObject.Flags;

namespace AcsCore.FrameDecoding.DirectXMediaObject
{
    /// <summary>
    /// Member order fixes the COM vtable slots after IUnknown, so adding or reordering members
    /// sends calls to the wrong native method.
    /// </summary>
    [ComImport,
     Guid("D8AD0F58-5494-4102-97C5-EC798E59BCF4"),
     InterfaceType(ComInterfaceType.InterfaceIsIUnknown),
     Obfuscation(Exclude = true)]
    public interface IMediaObject
    {
        /// <summary>
        /// PreserveSig on every member returns the raw HRESULT as an int, so failures come back as
        /// negative values rather than as exceptions.
        /// </summary>
        [PreserveSig]
        int GetStreamCount(out int inputStreams,out int outputStreams);
        [PreserveSig]
        int GetInputStreamInfo(int inputStreamIndex,out DmoInputStreamInfoFlags inputStreamInfoType);
        [PreserveSig]
        int GetOutputStreamInfo(int outputStreamIndex,out DmoOutputStreamInfoFlags outputStreamInfoType);
        [PreserveSig]
        int GetInputType(int inputStreamIndex,int typeIndex, [Out] AmMediaType inputType);
        [PreserveSig]
        int GetOutputType(int outputStreamIndex,int typeIndex, [Out] AmMediaType outputType);
        [PreserveSig]
        int SetInputType(int inputStreamIndex, [In,MarshalAs(UnmanagedType.LPStruct)] AmMediaType inputType,
            DmoSetTypeFlags setTypeFlags);
        [PreserveSig]
        int SetOutputType(int outputStreamIndex, [In, MarshalAs(UnmanagedType.LPStruct)] AmMediaType outputType,
            DmoSetTypeFlags setTypeFlags);
        [PreserveSig]
        int GetInputCurrentType(int inputStreamIndex, [Out] AmMediaType inputType);
        [PreserveSig]
        int GetOutputCurrentType(int outputStreamIndex, [Out] AmMediaType outputType);
        [PreserveSig]
        int GetInputSizeInfo(uint inputStreamIndex,out uint size,out uint maxLookahead,
            out uint alignment);
        [PreserveSig]
        int GetOutputSizeInfo(uint outputStreamIndex,out uint size,out uint alignment);
        [PreserveSig]
        int GetInputMaxLatency(int inputStreamIndex,out long maxLatency);
        [PreserveSig]
        int SetInputMaxLatency(int inputStreamIndex,long maxLatency);
        [PreserveSig]
        int Flush();
        [PreserveSig]
        int Discontinuity(int inputStreamIndex);
        [PreserveSig]
        int AllocateStreamingResources();
        [PreserveSig]
        int FreeStreamingResources();

        [PreserveSig] 
        int GetInputStatus(int inputStreamIndex, out DmoInputStatusFlags inputStatusType);
        /// <summary>
        /// The Time and TimeLength bits in inputBufferType mark whether timestamp and timelength
        /// carry values.
        /// </summary>
        [PreserveSig]
        int ProcessInput(int inputStreamIndex,IMediaBuffer inputBuffer,DmoInputDataBufferFlags inputBufferType,
            long timestamp,long timelength);
        /// <summary>
        /// SizeParamIndex = 1 takes the array length from outputBufferCount, so it must equal
        /// outBufs.Length; In,Out copies the entries back after the call.
        /// </summary>
        [PreserveSig]
        int ProcessOutput(DmoProcessOutputFlags outputType,int outputBufferCount, [In,Out,MarshalAs(UnmanagedType.LPArray,SizeParamIndex = 1)]  DmoOutputDataBuffer[] outBufs,
            out int status);
        /// <summary>
        /// MarshalAs Bool sends acquireLock as a 4-byte Win32 BOOL.
        /// </summary>
        [PreserveSig]
        int Lock([MarshalAs(UnmanagedType.Bool)] bool acquireLock);

    }
}
