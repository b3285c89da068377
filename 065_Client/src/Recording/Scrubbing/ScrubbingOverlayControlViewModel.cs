/*
 * Shows the latest scrubbing frame for one camera as an overlay. While loaded, it listens to the
 * scrubbing service: state changes set IsScrubbing, and frame changes pick the first bitmap whose
 * CameraId matches this overlay's CameraId. Turning scrubbing on shows the overlay at once.
 * Turning it off hides the overlay and drops the frame after one second, unless scrubbing has
 * resumed by then.
 */
using System;
using System.Linq;
using System.Windows.Media;
using Telvonex.UI.Mvvm;
using Client.Common.Snapshots;

namespace Client.Recording.Scrubbing
{
    public class ScrubbingOverlayControlViewModel : ViewModelBase
    {
        private readonly IScrubbingService scrubbingService;
        /// <summary>
        /// A plain backing field rather than Get/Set storage, so setting IsScrubbing raises no
        /// property-change notification of its own.
        /// </summary>
        private bool isScrubbing;

        public ScrubbingOverlayControlViewModel(
            IScrubbingService scrubbingService)
        {
            this.scrubbingService = scrubbingService;
        }

        public ImageSource CurrentFrame
        {
            get => Get<ImageSource>();
            set => Set(value);
        }

        public int CameraId
        {
            get => Get<int>();
            set => Set(value);
        }

        public bool IsScrubbing
        {
            get => isScrubbing;
            set
            {
                isScrubbing = value;
                if (isScrubbing)
                {
                    IsVisible = true;
                }
                else
                {
                    // The state is checked again after the delay, so a restart in between keeps
                    // the overlay. For example, if scrubbing stops at 0 s and restarts at 0.4 s,
                    // isScrubbing is true at 1 s and nothing is hidden.
                    TaskEx.Run(async () =>
                    {
                        await TaskEx.Delay(1000);
                        if (isScrubbing)
                        {
                            return;
                        }

                        IsVisible = false;
                        CurrentFrame = null;
                    });
                }
            }
        }

        public bool IsVisible
        {
            get => Get<bool>();
            set => Set(value);
        }

        public override void OnLoaded()
        {
            base.OnLoaded();
            // Both handlers are attached on load and detached on unload, so events reach this
            // overlay only while it is shown.
            scrubbingService.ScrubbingStateChanged += OnScrubbingStateChanged;
            scrubbingService.ScrubbingFrameChanged += OnScrubbingFrameChanged;
        }

        public override void OnUnloaded()
        {
            base.OnUnloaded();
            scrubbingService.ScrubbingStateChanged -= OnScrubbingStateChanged;
            scrubbingService.ScrubbingFrameChanged -= OnScrubbingFrameChanged;
        }

        private void OnScrubbingStateChanged(object sender, ScrubbingStateEventArgs e)
        {
            IsScrubbing = e.IsScrubbing;
        }

        private void OnScrubbingFrameChanged(object sender, ScrubbingFrameEventArgs e)
        {
            // A batch with no bitmap for this camera leaves the previous frame on screen.
            var snapshot = e.Frames.FirstOrDefault(bitmap => bitmap.CameraId == CameraId);
            if (snapshot != null)
            {
                CurrentFrame = snapshot.Bitmap;
            }
        }
    }
}
