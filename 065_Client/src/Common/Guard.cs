/*
 * Wraps one object with a ReaderWriterLock so every access goes through a callback: Write and Read
 * pass the object to the action inside the lock's Write or Read helper and return the action's
 * result when there is one.
 */
using Client.Common.Extensions.System.Threading;
using System;
using System.Threading;

namespace Client.Common
{
    public class Guard<T>
        where T : class, new()
    {
        private readonly ReaderWriterLock syncLock = new ReaderWriterLock();
        private T guardedObject;

        public Guard()
        {
            // The default constructor builds the guarded object through the new() constraint.
            guardedObject = new T();
        }

        public Guard(T guardedObject)
        {
            this.guardedObject = guardedObject;
        }

        public void Write(Action<T> action)
        {
            syncLock.Write(() => { action(guardedObject); });
        }

        public TR Write<TR>(Func<T, TR> action)
        {
            return syncLock.Write(() => { return action(guardedObject); });
        }

        public void Read(Action<T> action)
        {
            syncLock.Read(() => { action(guardedObject); });
        }

        public TR Read<TR>(Func<T, TR> action)
        {
            return syncLock.Read(() => { return action(guardedObject); });
        }
    }
}
