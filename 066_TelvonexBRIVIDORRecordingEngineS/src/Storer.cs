/*
 * Managed wrapper for a native storer record made of seven strings: an id, a path, credentials,
 * and usage and size values kept as text. Every property getter and setter reads or writes the
 * native field directly, so no value is cached on the managed side. After each call, any exception
 * the native layer left pending is rethrown. The public constructor creates an owned native
 * object. The internal one wraps an existing pointer, owned or borrowed, as StorerVector does for
 * its elements.
 */
using System;
using System.Runtime.InteropServices;

namespace Telvonex.BRIVIDOR.RecordingEngineService {

public class Storer : IDisposable {
  private HandleRef swigCPtr;
  /// <summary>
  /// True when this wrapper must delete the native object. Borrowed pointers, such as those from
  /// StorerVector indexing, leave it false so that the vector keeps ownership.
  /// </summary>
  protected bool swigCMemOwn;

  /// <summary>
  /// Wraps a pointer that already exists; cMemoryOwn decides whether Dispose will delete it.
  /// </summary>
  internal Storer(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  /// <summary>
  /// Returns a zero handle for null, so a null Storer reaches native code as a null pointer.
  /// </summary>
  internal static HandleRef getCPtr(Storer obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }
 ~Storer() {
   Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      // Once the handle has been zeroed, later calls skip this block, so Dispose can safely run
      // more than once.
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          RecordingEngineSwigModulePINVOKE.delete_Storer(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      // This runs even when the handle was already zero, so an explicit Dispose stops the
      // finalizer from calling back in.
      GC.SuppressFinalize(this);
    }
  }

  /// <summary>
  /// All seven values go to the native constructor in this order. By the time the pending check
  /// below runs, the pointer has already been wrapped with ownership.
  /// </summary>
  public Storer(string id, string path, string user_name, string password, string max_usage, string disk_size, string other_use) : this(RecordingEngineSwigModulePINVOKE.new_Storer(id, path, user_name, password, max_usage, disk_size, other_use), true) {
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public string id {
    set {
      RecordingEngineSwigModulePINVOKE.Storer_id_set(swigCPtr, value);
      // Raising the pending exception right after the native call keeps a failed write from being
      // silently ignored.
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Storer_id_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string path {
    set {
      RecordingEngineSwigModulePINVOKE.Storer_path_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Storer_path_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string userName {
    set {
      RecordingEngineSwigModulePINVOKE.Storer_userName_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Storer_userName_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Stored and returned as plain text; this wrapper does nothing else with it.
  /// </summary>
  public string password {
    set {
      RecordingEngineSwigModulePINVOKE.Storer_password_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Storer_password_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  /// <summary>
  /// Kept as a string; nothing in this wrapper parses it or checks it as a number.
  /// </summary>
  public string maxUsage {
    set {
      RecordingEngineSwigModulePINVOKE.Storer_maxUsage_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Storer_maxUsage_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string diskSize {
    set {
      RecordingEngineSwigModulePINVOKE.Storer_diskSize_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Storer_diskSize_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

  public string otherUse {
    set {
      RecordingEngineSwigModulePINVOKE.Storer_otherUse_set(swigCPtr, value);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    } 
    get {
      string ret = RecordingEngineSwigModulePINVOKE.Storer_otherUse_get(swigCPtr);
      if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
      return ret;
    } 
  }

}

}
