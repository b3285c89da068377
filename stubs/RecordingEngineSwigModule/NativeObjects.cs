// Stands in for the native objects of RecordingEngineSwigModule (C++ Storer, Streamer, RecordingEngineSettings,
// the IRecordingEngine director): plain managed objects behind GCHandle pointers.
using System;
using System.Runtime.InteropServices;

namespace Telvonex.BRIVIDOR.RecordingEngineService
{
    internal class NativeObject
    {
        private IntPtr ptr;

        public IntPtr Ptr
        {
            get
            {
                if (ptr == IntPtr.Zero)
                {
                    ptr = Wrap(this);
                }
                return ptr;
            }
        }

        public static IntPtr Wrap(object value) => GCHandle.ToIntPtr(GCHandle.Alloc(value));

        public static object FromPtr(IntPtr ptr) => GCHandle.FromIntPtr(ptr).Target;

        public static void Delete(IntPtr ptr)
        {
            var handle = GCHandle.FromIntPtr(ptr);
            if (handle.Target is NativeObject native)
            {
                native.ptr = IntPtr.Zero;
            }
            handle.Free();
        }
    }

    internal sealed class NativeStorer : NativeObject
    {
        public string Id = string.Empty, Path = string.Empty, UserName = string.Empty, Password = string.Empty;
        public string MaxUsage = string.Empty, DiskSize = string.Empty, OtherUse = string.Empty;

        public NativeStorer Copy() => new NativeStorer
        {
            Id = Id, Path = Path, UserName = UserName, Password = Password, MaxUsage = MaxUsage, DiskSize = DiskSize, OtherUse = OtherUse,
        };
    }

    internal sealed class NativeStreamer : NativeObject
    {
        public string Id = string.Empty, Url = string.Empty, UserName = string.Empty, Password = string.Empty, TargetStorerId = string.Empty;
        public int PreBuffer;
    }

    internal sealed class NativeSettings : NativeObject
    {
        public double SampleInterval;
        public double NetworkTimeout;
    }

    /// <summary>The C++ side of the IRecordingEngine director: calls go back to the C# engine.</summary>
    internal sealed class NativeRecordingEngine : NativeObject
    {
        public SwigDelegateIRecordingEngine_Start Start;
        public SwigDelegateIRecordingEngine_Stop Stop;
        public SwigDelegateIRecordingEngine_IsRunning IsRunning;
        public SwigDelegateIRecordingEngine_CleanUp CleanUp;
        public SwigDelegateIRecordingEngine_SetSourceId SetSourceId;
    }
}
