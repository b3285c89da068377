/*
 * Turns a failing HRESULT into a GeneralMediaException that wraps the COM error; success codes
 * yield no exception, so the call simply returns.
 */
using System;
using System.Runtime.InteropServices;
using Telvonex.MediaStreaming.MediaExceptions;

namespace AcsCore.FrameDecoding
{
  public static class Utility
  {
    public static void ThrowExceptionForHResult(int hresult, string errorMessage)
    {
      Exception exception = Marshal.GetExceptionForHR(hresult);
      if (exception != null)
      {
        throw new GeneralMediaException(errorMessage, exception);
      }
    }
  }
}
