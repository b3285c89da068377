/*
 * Event data telling whether the logs view is now in live mode.
 */
using System;



namespace Client.Logs.Private

{

  public class LiveLogsModeChangedEventArgs : EventArgs

  {

    public LiveLogsModeChangedEventArgs(bool isInLiveLogsMode)

    {

      IsInLiveLogsMode = isInLiveLogsMode;

    }



    public bool IsInLiveLogsMode { get; private set; }

  }

}
