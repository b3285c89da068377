using System;
using System.ComponentModel;

namespace Telvonex.Net.Vapix
{
  /// <summary>
  /// Arguments of asynchronous operation completed event <br />
  /// </summary>
  /// <typeparam name="T">Result type</typeparam>
  public class AsyncCompletedEventArgs<T> : AsyncCompletedEventArgs
  {
    private T result;

    public AsyncCompletedEventArgs(T result, Exception error, bool canceled, object userState) : base(error, canceled, userState)
    {
      Result = result;
    }

    public T Result
    {
      get
      {
        // Reading Result throws if the operation failed or was cancelled, so check Error and
        // Cancelled first.
        RaiseExceptionIfNecessary();
        return result;
      }
      protected set =>
        result = value;
    }
  }
}
