/*
 * Relays smart search requests between view models through events. StartPlayback raises
 * SmartSearchResultSelected with the chosen result, while SelectNextResult and
 * SelectPreviousResult raise the next and previous requests that the result list handles.
 * IsSmartSearchResultsAvailable is a plain flag that the list keeps current and that others can
 * read.
 */
using System;
using Telvonex.Core.Contracts;
using Telvonex.Core.DependencyInjection;

namespace Client.Recording.WorkspaceRecordings.SmartSearch.Private
{
    [SingleInstance]
    class SmartSearchResultService : ISmartSearchResultService
    {
        public event EventHandler<SmartSearchEventArgs> SmartSearchResultSelected;

        public event EventHandler<EventArgs> NextResultRequested;

        public event EventHandler<EventArgs> PreviousResultRequested;

        public bool IsSmartSearchResultsAvailable { get; set; }

        public void StartPlayback(SmartSearchResult smartSearchResult)
        {
            OnSmartSearchPlaybackRequest(new SmartSearchEventArgs(smartSearchResult));
        }

        public void SelectNextResult()
        {
            OnNextResultRequested(EventArgs.Empty);
        }

        public void SelectPreviousResult()
        {
            OnPreviousResultRequested(EventArgs.Empty);
        }

        protected virtual void OnSmartSearchPlaybackRequest(SmartSearchEventArgs e)
        {
            RaiseEvent(this.SmartSearchResultSelected, e);
        }

        protected virtual void OnNextResultRequested(EventArgs e)
        {
            RaiseEvent(this.NextResultRequested, e);
        }

        protected virtual void OnPreviousResultRequested(EventArgs e)
        {
            RaiseEvent(this.PreviousResultRequested, e);
        }

        /// <summary>
        /// The delegate arrives as an argument, so the null check and the call use the same
        /// snapshot; with no subscribers, nothing happens.
        /// </summary>
        private void RaiseEvent<T>(EventHandler<T> handler, T e) where T : EventArgs
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }
    }
}
