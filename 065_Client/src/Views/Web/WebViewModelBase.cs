/*
 * Base view model for web views: it owns the browser view model and a navigate-home command, and
 * leaves Navigate to subclasses. Loading navigates once, then listens to the layout item and its
 * current webpage frame; a new frame triggers navigation and moves the frame subscription, while a
 * Uri or WebPageId change navigates only when the browser's address differs from the frame's.
 * Unloading detaches those handlers again.
 */
using System;
using System.ComponentModel;
using System.Windows.Input;
using Telvonex.Core.Logging;
using Telvonex.UI.Mvvm;
using Client.Views.Data;
using Client.Common.UI.Controls.Web;

namespace Client.Views.Web
{
    public abstract class WebViewModelBase : ViewBase
    {
        /// <summary>
        /// Remembers the exact frame whose PropertyChanged has our handler, so it can be
        /// unsubscribed even after LayoutItem.ViewFrame points elsewhere.
        /// </summary>
        private WebpageViewFrame subscribedFrame;

        protected WebViewModelBase(LayoutItem layoutItem, ViewBase parent, Guid tabId, IWebBrowserViewModel webBrowserViewModel) : base(layoutItem, parent, tabId)
        {
            WebBrowserViewModel = webBrowserViewModel;

            NavigateHomeCommand = new RelayCommand(NavigateHome, CanNavigateHome);

            IsNavigationStop = true;
        }

        /// <summary>
        /// Null when there is no layout item or its frame is not a webpage frame.
        /// </summary>
        public WebpageViewFrame ViewFrame => LayoutItem?.ViewFrame as WebpageViewFrame;

        public IWebBrowserViewModel WebBrowserViewModel { get; }

        public bool IsShowingDraggingGrid
        {
            get => Get<bool>("IsShowingDraggingGrid");
            set => Set(value, "IsShowingDraggingGrid");
        }

        public bool IsInputBlocked => IsInteractionDisabled;

        public override bool IsInteractionDisabled
        {
            get => base.IsInteractionDisabled;
            set
            {
                base.IsInteractionDisabled = value;

                // IsInputBlocked is derived from this property, so its change is announced here.
                OnPropertyChanged(new PropertyChangedEventArgs(nameof(IsInputBlocked)));
            }
        }

        public ICommand NavigateHomeCommand { get; }

        public override void OnLoaded()
        {
            base.OnLoaded();

            Navigate();

            LayoutItem.PropertyChanged += LayoutItemOnPropertyChanged;

            subscribedFrame = ViewFrame;
            if (subscribedFrame != null)
            {
                subscribedFrame.PropertyChanged += ViewFramePropertyChanged;
            }
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();

            if (LayoutItem == null)
            {
                return;
            }

            LayoutItem.PropertyChanged -= LayoutItemOnPropertyChanged;

            if (subscribedFrame != null)
            {
                subscribedFrame.PropertyChanged -= ViewFramePropertyChanged;
                subscribedFrame = null;
            }
        }

        protected abstract void Navigate();

        private bool CanNavigateHome()
        {
            try
            {
                if (string.IsNullOrWhiteSpace(WebBrowserViewModel.Address) || ViewFrame == null)
                {
                    return false;
                }

                var uri1 = new Uri(WebBrowserViewModel.Address);
                var uri2 = new Uri(ViewFrame.Uri);

                return Uri.Compare(uri1, uri2, UriComponents.Path | UriComponents.Query | UriComponents.NormalizedHost, UriFormat.SafeUnescaped, StringComparison.OrdinalIgnoreCase) != 0;
            }
            catch (ObjectDisposedException)
            {
                return false;
            }
            catch (UriFormatException)
            {
                return false;
            }
        }

        private void NavigateHome()
        {
            try
            {
                Navigate();
            }
            catch (UriFormatException exception)
            {
                Log.Warn("Trying to navigate to a malformed URI {0}: {1}", ViewFrame?.Uri, exception);
            }
        }

        private void LayoutItemOnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Other properties and a cleared frame are ignored, leaving the old subscription in
            // place.
            if (e.PropertyName != nameof(LayoutItem.ViewFrame) || LayoutItem?.ViewFrame == null)
            {
                return;
            }

            // Detach from the old frame first so a replaced frame no longer triggers navigation.
            if (subscribedFrame != null)
            {
                subscribedFrame.PropertyChanged -= ViewFramePropertyChanged;
            }

            Navigate();

            subscribedFrame = ViewFrame;
            if (subscribedFrame != null)
            {
                subscribedFrame.PropertyChanged += ViewFramePropertyChanged;
            }
        }

        private void ViewFramePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Skipping when the browser already shows the frame's address keeps a Uri or WebPageId
            // change from reloading the same page.
            if ((e.PropertyName != nameof(WebpageViewFrame.Uri) && e.PropertyName != nameof(WebpageViewFrame.WebPageId)) || !CanNavigateHome())
                return;

            NavigateHome();
        }
    }
}
