using System;

namespace Client.Application.TelvonexBackground.Private
{
    /// <summary>
    /// Token used by others to signal that they want the logo background to be hidden. The logo background will become visible again when all
    /// background visibility tokens are disposed.
    /// </summary>
    public class BackgroundVisibilityToken : IDisposable
    {
        private bool isDisposed;

        public BackgroundVisibilityToken()
        {
            // The empty handler lets Dispose invoke the event without a null check.
            Disposed += (a, b) => { };
        }

        public event EventHandler Disposed;

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            // Only the first Dispose raises Disposed, so the service removes and reacts to each
            // token once.
            if (!isDisposed)
            {
                if (disposing)
                {
                    Disposed.Invoke(this, EventArgs.Empty);
                }

                isDisposed = true;
            }
        }
    }
}
