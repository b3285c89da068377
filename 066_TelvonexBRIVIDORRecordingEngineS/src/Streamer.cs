/*
 * Managed wrapper for a native streamer record holding an id, a url, credentials, the id of the
 * storer it targets and an int pre-buffer value. Each property reads or writes the native field on
 * every access. The string members rethrow any exception the native layer left pending after the
 * call. Ownership and disposal follow the same rule as Storer: wrappers built with ownership true,
 * as the public constructor does, delete their native object on Dispose or finalization.
 */
using System;
using System.Runtime.InteropServices;

namespace Telvonex.BRIVIDOR.RecordingEngineService {

public class Streamer : IDisposable {
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  /// <summary>
  /// Wraps a pointer that already exists; cMemoryOwn decides whether Dispose deletes it.
  /// </summary>
  internal Streamer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(Streamer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
 ~Streamer() {
   Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        // Only the owner deletes. The flag is cleared first, so a repeated Dispose finds nothing
        // to free.
        if (swigCMemOwn) {
          swigCMemOwn = false;
          RecordingEngineSwigModulePINVOKE.delete_Streamer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// pre_buffer is passed as given; no range check is made on the managed side.
  /// </summary>
  public Streamer(string id, string url, string user_name, string password, string target_storer_id, int pre_buffer) : this(RecordingEngineSwigModulePINVOKE.new_Streamer(id, url, user_name, password, target_storer_id, pre_buffer), true) {
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public string id {
    set {
      RecordingEngineSwigModulePINVOKE.Streamer_id_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      // Each read returns the string marshalled back from native code at that moment, not a value
      // held in this object.
      string ret = RecordingEngineSwigModulePINVOKE.Streamer_id_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string url {
    set {
      RecordingEngineSwigModulePINVOKE.Streamer_url_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Streamer_url_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string userName {
    set {
      RecordingEngineSwigModulePINVOKE.Streamer_userName_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Streamer_userName_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string password {
    set {
      RecordingEngineSwigModulePINVOKE.Streamer_password_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Streamer_password_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Holds a storer id as text; nothing in this wrapper checks that a Storer with that id exists.
  /// </summary>
  public string targetStorerId {
    set {
      RecordingEngineSwigModulePINVOKE.Streamer_targetStorerId_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Streamer_targetStorerId_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public int preBuffer {
    set {
      // This int property forwards values without a pending-exception check, unlike the string
      // members.
      RecordingEngineSwigModulePINVOKE.Streamer_preBuffer_set(swigCPtr, value);
    } 
    get {
      int ret = RecordingEngineSwigModulePINVOKE.Streamer_preBuffer_get(swigCPtr);
      return ret;
    } 
  }

}

}
