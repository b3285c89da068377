/*
 * Event data carrying one log entry of type TModel, set at construction.
 */
using System;

namespace Client.Logs
{
    public class LiveLogEventArgs<TModel> : EventArgs
    {
        public LiveLogEventArgs(TModel log)
        {
            Log = log;
        }

        public TModel Log { get; private set; }
    }
}
