using System;
using System.Runtime.InteropServices;
using System.Collections.Generic;

namespace Telvonex.BRIVIDOR.RecordingEngineService {

/// <summary>
/// The native std::vector of Streamer as the engine receives it: counted and read in order.
/// </summary>
public class StreamerVector : IEnumerable<Streamer> {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal StreamerVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(StreamerVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  public int Count {
    get {
      return (int)RecordingEngineSwigModulePINVOKE.StreamerVector_size(swigCPtr);
    }
  }

  public Streamer this[int index] {
    get {
      Streamer ret = new Streamer(RecordingEngineSwigModulePINVOKE.StreamerVector_getitem(swigCPtr, index), false);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    }
  }

  public IEnumerator<Streamer> GetEnumerator() {
    for (int i = 0; i < Count; i++) {
      yield return this[i];
    }
  }

  System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
    return GetEnumerator();
  }
}

}
