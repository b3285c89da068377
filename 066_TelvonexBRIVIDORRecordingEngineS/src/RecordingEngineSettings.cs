using System;
using System.Runtime.InteropServices;

namespace Telvonex.BRIVIDOR.RecordingEngineService {

/// <summary>
/// Session settings handed to the engine by the native service; read-only on this side.
/// </summary>
public class RecordingEngineSettings {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal RecordingEngineSettings(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(RecordingEngineSettings obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  public double sampleInterval {
    get {
      return RecordingEngineSwigModulePINVOKE.RecordingEngineSettings_sampleInterval_get(swigCPtr);
    }
  }

  public double networkTimeout {
    get {
      return RecordingEngineSwigModulePINVOKE.RecordingEngineSettings_networkTimeout_get(swigCPtr);
    }
  }

}

}
