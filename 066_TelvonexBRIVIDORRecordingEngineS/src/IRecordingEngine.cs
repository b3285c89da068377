using System;
using System.Runtime.InteropServices;

namespace Telvonex.BRIVIDOR.RecordingEngineService {

/// <summary>
/// Director wrapper of the native IRecordingEngine interface: the native service calls the engine through the
/// delegates connected here, handing vectors and settings as native pointers that are wrapped without ownership.
/// </summary>
public abstract class IRecordingEngine : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;
  private SwigDelegateIRecordingEngine_Start swigDelegate0;
  private SwigDelegateIRecordingEngine_Stop swigDelegate1;
  private SwigDelegateIRecordingEngine_IsRunning swigDelegate2;
  private SwigDelegateIRecordingEngine_CleanUp swigDelegate3;
  private SwigDelegateIRecordingEngine_SetSourceId swigDelegate4;

  internal IRecordingEngine(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(IRecordingEngine obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~IRecordingEngine() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          RecordingEngineSwigModulePINVOKE.delete_IRecordingEngine(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  protected IRecordingEngine() : this(RecordingEngineSwigModulePINVOKE.new_IRecordingEngine(), true) {
    SwigDirectorConnect();
  }

  public abstract bool Start(string session_id, StreamerVector streamers, StorerVector storers, RecordingEngineSettings settings);

  public abstract string Stop(Format result_format);

  public abstract bool IsRunning();

  public abstract void CleanUp();

  public abstract void SetSourceId(string source_id);

  private void SwigDirectorConnect() {
    swigDelegate0 = new SwigDelegateIRecordingEngine_Start(SwigDirectorStart);
    swigDelegate1 = new SwigDelegateIRecordingEngine_Stop(SwigDirectorStop);
    swigDelegate2 = new SwigDelegateIRecordingEngine_IsRunning(IsRunning);
    swigDelegate3 = new SwigDelegateIRecordingEngine_CleanUp(CleanUp);
    swigDelegate4 = new SwigDelegateIRecordingEngine_SetSourceId(SetSourceId);
    RecordingEngineSwigModulePINVOKE.IRecordingEngine_director_connect(swigCPtr, swigDelegate0, swigDelegate1, swigDelegate2, swigDelegate3, swigDelegate4);
  }

  private bool SwigDirectorStart(string session_id, IntPtr streamers, IntPtr storers, IntPtr settings) {
    return Start(session_id, new StreamerVector(streamers, false), new StorerVector(storers, false), new RecordingEngineSettings(settings, false));
  }

  private string SwigDirectorStop(int result_format) {
    return Stop((Format)result_format);
  }
}

}
