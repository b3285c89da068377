/*
 * Turns WPF's per-frame CompositionTarget.Rendering callback into a Tick event. It stays attached
 * to Rendering only while Tick has at least one subscriber.
 */
using System;
using System.Windows.Media;

namespace Client.Common.UI.Controls.TimeLine.Private
{
    internal sealed class CompositionTargetFrameTickSource :
        ITimelineFrameTickSource
    {
        private EventHandler tick;
        public event EventHandler Tick
        {
            add
            {
                // Hook Rendering only for the first subscriber, so OnRendering is never attached
                // twice.
                if (this.tick == null)
                    CompositionTarget.Rendering += this.OnRendering;
                this.tick += value;
            }
            remove
            {
                this.tick -= value;
                // Detach once the last subscriber leaves, so no frame callbacks run while nothing
                // listens.
                if (this.tick == null)
                    CompositionTarget.Rendering -= this.OnRendering;
            }
        }

        private void OnRendering(object sender, EventArgs args)
        {
            this.tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
