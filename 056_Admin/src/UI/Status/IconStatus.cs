/*
 * Abstract base for the tray icon states. It holds the icons to show, the tooltip and balloon
 * text, and whether start, stop and restart may be offered. Subclasses fill these in their
 * constructors through the protected setters.
 */
namespace Admin.UI.Status
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public abstract class IconStatus
    {
        protected IconStatus(Icon icon)
        {
            // A single icon becomes a one-element array, and IconAnimationInterval stays
            // TimeSpan.Zero.
            this.Icons = new[] { icon };
        }

        protected IconStatus(Icon[] icons, TimeSpan animationInterval)
        {
            this.Icons = icons;
            this.IconAnimationInterval = animationInterval;
        }

        public string BalloonTip { get; protected set; }

        public string BalloonTipTitle { get; protected set; }

        [DefaultValue(ToolTipIcon.None)]
        public ToolTipIcon BalloonTipIcon { get; protected set; }

        public Icon[] Icons { get; protected set; }

        public bool IsStartServiceEnabled { get; protected set; }

        public bool IsStopServiceEnabled { get; protected set; }

        public bool IsRestartServiceEnabled { get; protected set; }

        public string ToolTip { get; protected set; }

        public TimeSpan IconAnimationInterval { get; protected set; }
    }
}
