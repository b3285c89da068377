/*
 * A disposable handle that raises its Disposed event on the first Dispose call and ignores later
 * calls. The modal background service listens to that event to drop the token and hide the
 * background when no tokens remain.
 */
using System;

namespace Client.Application.ModalBackground.Private
{
    public class BackgroundVisibilityToken : IDisposable
    {
        private bool isDisposed;
        public event EventHandler Disposed;

        public BackgroundVisibilityToken()
        {
            // This is intentionally an empty lambda to prevent stupid null reference exceptions
            Disposed += (a, b) => { };
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Repeat disposal returns here, so subscribers hear of the disposal at most once.
            if (isDisposed)
            {
                return;
            }
            if (disposing)
            {
                Disposed.Invoke(this, EventArgs.Empty);
            }
            isDisposed = true;
        }
    }
}
