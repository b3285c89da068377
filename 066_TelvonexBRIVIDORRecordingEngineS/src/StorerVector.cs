/*
 * Managed list-like view of a native vector of Storer objects, whose elements live in native
 * memory. Size, capacity, insertion, removal and range operations are forwarded to native calls.
 * Those that can fail are followed by a pending-exception check. Reads differ in ownership: the
 * indexer and the enumerator return wrappers that borrow the element inside the vector, while
 * CopyTo fills the array with owned copies. The enumerator takes a snapshot of Count when it is
 * created and treats any later size change as a modification.
 */
using System;
using System.Runtime.InteropServices;
using System.Collections;
using System.Collections.Generic;

namespace Telvonex.BRIVIDOR.RecordingEngineService {

public class StorerVector : IDisposable, System.Collections.Generic.IEnumerable<Storer>
{
  private HandleRef swigCPtr;
  protected bool swigCMemOwn;

  internal StorerVector(IntPtr cPtr, bool cMemoryOwn) {
    swigCMemOwn = cMemoryOwn;
    swigCPtr = new HandleRef(this, cPtr);
  }

  internal static HandleRef getCPtr(StorerVector obj) {
    return (obj == null) ? new HandleRef(null, IntPtr.Zero) : obj.swigCPtr;
  }

  ~StorerVector() {
    Dispose();
  }

  public virtual void Dispose() {
    lock(this) {
      if (swigCPtr.Handle != IntPtr.Zero) {
        if (swigCMemOwn) {
          swigCMemOwn = false;
          RecordingEngineSwigModulePINVOKE.delete_StorerVector(swigCPtr);
        }
        swigCPtr = new HandleRef(null, IntPtr.Zero);
      }
      GC.SuppressFinalize(this);
    }
  }

    /// <summary>
    /// The foreach casts each element to Storer. A non-Storer item throws InvalidCastException
    /// partway through, and the items before it stay added.
    /// </summary>
    public StorerVector(ICollection c) : this() {
      if (c == null)
        throw new ArgumentNullException("c");
      foreach (Storer elem in c) {
        this.Add(elem);
      }
    }

    public bool IsFixedSize {
      get {
        return false;
      }
    }

    public bool IsReadOnly {
      get {
        return false;
      }
    }

    /// <summary>
    /// The getter returns a borrowed wrapper over the element in place, which is only valid while
    /// the vector still holds that element. The setter hands the value's pointer to native setitem.
    /// </summary>
    public Storer this[int index]  {
      get {
        return getitem(index);
      }
      set {
        setitem(index, value);
      }
    }

    public int Capacity {
      get {
        return (int)capacity();
      }
      set {
        // Shrinking below the current element count is refused. With 3 items, setting 2 throws,
        // while setting 10 reserves room for 10.
        if (value < size())
          throw new ArgumentOutOfRangeException("Capacity");
        reserve((uint)value);
      }
    }

    public int Count {
      get {
        return (int)size();
      }
    }

    public bool IsSynchronized {
      get {
        return false;
      }
    }

    public void CopyTo(Storer[] array)
    {
      CopyTo(0, array, 0, this.Count);
    }

    public void CopyTo(Storer[] array, int arrayIndex)
    {
      CopyTo(0, array, arrayIndex, this.Count);
    }

    public void CopyTo(int index, Storer[] array, int arrayIndex, int count)
    {
      if (array == null)
        throw new ArgumentNullException("array");
      if (index < 0)
        throw new ArgumentOutOfRangeException("index", "Value is less than zero");
      if (arrayIndex < 0)
        throw new ArgumentOutOfRangeException("arrayIndex", "Value is less than zero");
      if (count < 0)
        throw new ArgumentOutOfRangeException("count", "Value is less than zero");
      if (array.Rank > 1)
        throw new ArgumentException("Multi dimensional array.", "array");
      // Both ranges are checked before any copying. With Count 5, index 3 and count 3, the sum
      // 3+3=6 exceeds 5, so this throws before any element is written.
      if (index+count > this.Count || arrayIndex+count > array.Length)
        throw new ArgumentException("Number of elements to copy is too large.");
      // getitemcopy returns owned wrappers, so the array entries do not borrow from the vector,
      // and each one frees its own native object when disposed.
      for (int i=0; i<count; i++)
        array.SetValue(getitemcopy(index+i), arrayIndex+i);
    }

    System.Collections.Generic.IEnumerator<Storer> System.Collections.Generic.IEnumerable<Storer>.GetEnumerator() {
      return new StorerVectorEnumerator(this);
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() {
      return new StorerVectorEnumerator(this);
    }

    public StorerVectorEnumerator GetEnumerator() {
      return new StorerVectorEnumerator(this);
    }

    // Type-safe enumerator
    /// Note that the IEnumerator documentation requires an InvalidOperationException to be thrown
    /// whenever the collection is modified. This has been done for changes in the size of the
    /// collection but not when one of the elements of the collection is modified as it is a bit
    /// tricky to detect unmanaged code that modifies the collection under our feet.
    public sealed class StorerVectorEnumerator : System.Collections.Generic.IEnumerator<Storer>
    {
      private StorerVector collectionRef;
      private int currentIndex;
      private object currentObject;
      private int currentSize;

      public StorerVectorEnumerator(StorerVector collection) {
        collectionRef = collection;
        currentIndex = -1;
        currentObject = null;
        // The size at creation is the reference that MoveNext and Reset use to detect a later
        // modification.
        currentSize = collectionRef.Count;
      }

      // Type-safe iterator Current
      public Storer Current {
        get {
          if (currentIndex == -1)
            throw new InvalidOperationException("Enumeration not started.");
          if (currentIndex > currentSize - 1)
            throw new InvalidOperationException("Enumeration finished.");
          // currentObject is cleared whenever MoveNext fails. After the last MoveNext returns
          // false, the index stays on the last element, so this check, not the finished check, is
          // the one that throws.
          if (currentObject == null)
            throw new InvalidOperationException("Collection modified.");
          return (Storer)currentObject;
        }
      }

      // Type-unsafe IEnumerator.Current
      object System.Collections.IEnumerator.Current {
        get {
          return Current;
        }
      }

      public bool MoveNext() {
        int size = collectionRef.Count;
        // Stops both at the end and when Count differs from the snapshot. With 3 items, a call
        // from index 2 tests 3 < 3 and fails.
        bool moveOkay = (currentIndex+1 < size) && (size == currentSize);
        if (moveOkay) {
          currentIndex++;
          // Reads through the indexer, so Current is a borrowed wrapper tied to the vector's
          // element.
          currentObject = collectionRef[currentIndex];
        } else {
          currentObject = null;
        }
        return moveOkay;
      }

      public void Reset() {
        currentIndex = -1;
        currentObject = null;
        // The index and the object are cleared before the check, so even when it throws, the
        // enumerator is back in its start state.
        if (collectionRef.Count != currentSize) {
          throw new InvalidOperationException("Collection modified.");
        }
      }

      /// <summary>
      /// Only resets the cursor; the vector itself is not disposed.
      /// </summary>
      public void Dispose() {
        currentIndex = -1;
        currentObject = null;
      }
    }

  /// <summary>
  /// Creates an empty native vector owned by this wrapper. The ICollection constructor builds on
  /// this one.
  /// </summary>
  public StorerVector() : this(RecordingEngineSwigModulePINVOKE.new_StorerVector__SWIG_0(), true) {
  }

  /// <summary>
  /// Builds a new native vector from other, owned by this wrapper. A native failure surfaces
  /// through the pending-exception check.
  /// </summary>
  public StorerVector(StorerVector other) : this(RecordingEngineSwigModulePINVOKE.new_StorerVector__SWIG_1(StorerVector.getCPtr(other)), true) {
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public StorerVector(int capacity) : this(RecordingEngineSwigModulePINVOKE.new_StorerVector__SWIG_2(capacity), true) {
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// The native count is unsigned. Count and Capacity cast it to int.
  /// </summary>
  private uint size() {
    uint ret = RecordingEngineSwigModulePINVOKE.StorerVector_size(swigCPtr);
    return ret;
  }

  public void Clear() {
    RecordingEngineSwigModulePINVOKE.StorerVector_Clear(swigCPtr);
  }

  public void Add(Storer x) {
    RecordingEngineSwigModulePINVOKE.StorerVector_Add(swigCPtr, Storer.getCPtr(x));
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  private uint capacity() {
    uint ret = RecordingEngineSwigModulePINVOKE.StorerVector_capacity(swigCPtr);
    return ret;
  }

  private void reserve(uint n) {
    RecordingEngineSwigModulePINVOKE.StorerVector_reserve(swigCPtr, n);
  }

  private Storer getitemcopy(int index) {
    // Ownership is true, so disposing the returned Storer deletes the native object it points to.
    Storer ret = new Storer(RecordingEngineSwigModulePINVOKE.StorerVector_getitemcopy(swigCPtr, index), true);
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private Storer getitem(int index) {
    // Ownership is false, so disposing the returned Storer never deletes the element still inside
    // the vector.
    Storer ret = new Storer(RecordingEngineSwigModulePINVOKE.StorerVector_getitem(swigCPtr, index), false);
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  private void setitem(int index, Storer val) {
    RecordingEngineSwigModulePINVOKE.StorerVector_setitem(swigCPtr, index, Storer.getCPtr(val));
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void AddRange(StorerVector values) {
    RecordingEngineSwigModulePINVOKE.StorerVector_AddRange(swigCPtr, StorerVector.getCPtr(values));
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public StorerVector GetRange(int index, int count) {
    IntPtr cPtr = RecordingEngineSwigModulePINVOKE.StorerVector_GetRange(swigCPtr, index, count);
    // A zero pointer from native code yields null instead of a wrapper.
    StorerVector ret = (cPtr == IntPtr.Zero) ? null : new StorerVector(cPtr, true);
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Insert(int index, Storer x) {
    RecordingEngineSwigModulePINVOKE.StorerVector_Insert(swigCPtr, index, Storer.getCPtr(x));
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void InsertRange(int index, StorerVector values) {
    RecordingEngineSwigModulePINVOKE.StorerVector_InsertRange(swigCPtr, index, StorerVector.getCPtr(values));
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveAt(int index) {
    RecordingEngineSwigModulePINVOKE.StorerVector_RemoveAt(swigCPtr, index);
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void RemoveRange(int index, int count) {
    RecordingEngineSwigModulePINVOKE.StorerVector_RemoveRange(swigCPtr, index, count);
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  /// <summary>
  /// Static, so it needs only the pointer of value; a null value is passed as a zero pointer
  /// through getCPtr.
  /// </summary>
  public static StorerVector Repeat(Storer value, int count) {
    IntPtr cPtr = RecordingEngineSwigModulePINVOKE.StorerVector_Repeat(Storer.getCPtr(value), count);
    StorerVector ret = (cPtr == IntPtr.Zero) ? null : new StorerVector(cPtr, true);
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
    return ret;
  }

  public void Reverse() {
    RecordingEngineSwigModulePINVOKE.StorerVector_Reverse__SWIG_0(swigCPtr);
  }

  public void Reverse(int index, int count) {
    RecordingEngineSwigModulePINVOKE.StorerVector_Reverse__SWIG_1(swigCPtr, index, count);
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

  public void SetRange(int index, StorerVector values) {
    RecordingEngineSwigModulePINVOKE.StorerVector_SetRange(swigCPtr, index, StorerVector.getCPtr(values));
    if (RecordingEngineSwigModulePINVOKE.SWIGPendingException.Pending) throw RecordingEngineSwigModulePINVOKE.SWIGPendingException.Retrieve();
  }

}

}
