using System;
using System.Collections.Generic;
using System.Linq;

using Telvonex.Core.DependencyInjection;

namespace Client.Application.TelvonexBackground.Private
{
    /// <summary>
    /// Service used to manage visibility of the Telvonex logo background.  
    /// </summary>
    [SingleInstance]
    public class TelvonexBackgroundService : ITelvonexBackgroundService
    {
        /// <summary>
        /// A static lock shared by all instances. It guards only the token list, and the events are
        /// raised outside it.
        /// </summary>
        private static readonly object SyncRoot = new object();

        private readonly List<BackgroundVisibilityToken> backgroundTokens = new List<BackgroundVisibilityToken>();

        public TelvonexBackgroundService()
        {
            // Adding an empty event handler to prevent the need for null checks when raising the event.
            BackgroundVisibilityChanged += (a, b) => { };
        }

        /// <summary>
        /// Event indicating if the logo background visibility has changed.
        /// </summary>
        public event EventHandler BackgroundVisibilityChanged;

        /// <summary>
        /// Gets a value indicating if the background is currently visible or not.
        /// </summary>
        public bool IsBackgroundVisible
        {
            get
            {
                lock (SyncRoot)
                {
                    // True exactly when at least one token is held. With no tokens it is false.
                    return backgroundTokens.Any();
                }
            }
        }

        /// <summary>
        /// Creates a background visibility token. To hide the logo background, the caller must keep this token and then dispose
        /// it when the background is supposed to be visible again.
        /// </summary>
        /// <returns>The logo background visibility token.</returns>
        public BackgroundVisibilityToken CreateBackgroundVisibilityToken()
        {
            var token = new BackgroundVisibilityToken();

            // Subscribed before the token is added, so a later Dispose always reaches the removal
            // below.
            token.Disposed += OnBackgroundTokenDisposed;

            // Read before the add, so the event fires only on the change from zero tokens to one.
            var notifyBackgroundTokensChanged = !IsBackgroundVisible;

            lock (SyncRoot)
            {
                backgroundTokens.Add(token);
            }

            if (notifyBackgroundTokensChanged)
            {
                BackgroundVisibilityChanged?.Invoke(this, EventArgs.Empty);
            }

            return token;
        }

        private void OnBackgroundTokenDisposed(object sender, EventArgs e)
        {
            var token = (BackgroundVisibilityToken)sender;

            lock (SyncRoot)
            {
                backgroundTokens.Remove(token);
            }

            // Fires only when the last held token goes away. Disposing one of several tokens
            // raises nothing.
            if (!IsBackgroundVisible)
            {
                BackgroundVisibilityChanged?.Invoke(this, EventArgs.Empty);
            }
        }
    }
}
