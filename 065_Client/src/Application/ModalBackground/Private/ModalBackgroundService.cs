/*
 * Keeps a list of outstanding visibility tokens, and the background counts as visible while at
 * least one token exists. Creating a token adds it to the list and raises
 * BackgroundVisibilityChanged only when the list goes from empty to one. Disposing a token removes
 * it through its Disposed event and raises the change only when the list becomes empty. List
 * access is guarded by a static lock object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;

namespace Client.Application.ModalBackground.Private
{
    [SingleInstance]
    public class ModalBackgroundService : IModalBackgroundService
    {
        private readonly List<BackgroundVisibilityToken> backgroundTokens = new List<BackgroundVisibilityToken>();
        private static readonly object SyncRoot = new object();
        public event EventHandler BackgroundVisibilityChanged;

        public ModalBackgroundService()
        {
            // This is intentionally an empty lambda to prevent stupid null reference exceptions
            BackgroundVisibilityChanged += (a,b) => { };
        }

        public bool IsBackgroundVisible
        {
            get
            {
                lock (SyncRoot)
                {
                    return backgroundTokens.Any();
                }
            }
        }

        public BackgroundVisibilityToken CreateBackgroundVisibilityToken()
        {
            var token = new BackgroundVisibilityToken();
            token.Disposed += OnBackgroundTokenDisposed;
            // This is sampled before the add so that only the transition from zero tokens raises
            // the event. For example, with two tokens open, creating a third raises nothing.
            var wasBackgroundHidden = !IsBackgroundVisible;
            lock (SyncRoot)
            {                
                backgroundTokens.Add(token);
            }
            if (wasBackgroundHidden && BackgroundVisibilityChanged != null)
            {
                BackgroundVisibilityChanged(this, EventArgs.Empty);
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
            if (IsBackgroundVisible || BackgroundVisibilityChanged == null)
            {
                return;
            }
            BackgroundVisibilityChanged(this, EventArgs.Empty);
        }
    }
}
