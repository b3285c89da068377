/*
 * Wraps a native recording engine service behind a HandleRef so managed code can configure and
 * drive it. Constructing with a timeout creates a native object that this wrapper owns. SetEngine,
 * Start, Stop and IsDone each pass the stored pointer to a native call and return its bool result
 * unchanged. Dispose, called directly or from the finalizer, deletes the native object once.
 */
using System;
using System.Runtime.InteropServices;

namespace Telvonex.BRIVIDOR.RecordingEngineService {

public class RecordingEngineService : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal RecordingEngineService(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(RecordingEngineService obj) {
    // A null wrapper becomes a zero handle, so callers can pass null without it being
    // dereferenced.
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
 ~RecordingEngineService() {
   Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        // The owner flag is cleared before the delete, so a second Dispose, for example from the
        // finalizer, cannot delete the same native object again.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          RecordingEngineSwigModulePINVOKE.delete_RecordingEngineService(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  public RecordingEngineService(int timeout) : this(RecordingEngineSwigModulePINVOKE.new_RecordingEngineService(timeout), true) {
  }

  public bool SetEngine(IRecordingEngine recordingEngine) {
    bool ret = RecordingEngineSwigModulePINVOKE.RecordingEngineService_SetEngine(swigCPtr, IRecordingEngine.getCPtr(recordingEngine));
    return ret;
  }

  public bool Start(bool sync) {
    bool ret = RecordingEngineSwigModulePINVOKE.RecordingEngineService_Start(swigCPtr, sync);
    return ret;
  }

  public bool Stop(bool sync) {
    bool ret = RecordingEngineSwigModulePINVOKE.RecordingEngineService_Stop(swigCPtr, sync);
    return ret;
  }

  public bool IsDone() {
    bool ret = RecordingEngineSwigModulePINVOKE.RecordingEngineService_IsDone(swigCPtr);
    return ret;
  }

}

}
