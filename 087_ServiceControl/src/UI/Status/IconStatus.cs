/*
 * Base for tray status objects. A subclass passes either one icon with a tooltip and balloon title
 * and text, or an icon sequence with an animation interval. It then sets the three service-action
 * flags and the balloon icon through protected setters.
 */
namespace ServiceControl.UI.Status
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;

    public abstract class IconStatus
    {
        protected IconStatus(string iconToolTip, Icon icon, string balloonTipTitle, string balloonTipText)
        {
            ToolTip = iconToolTip;
            Icons = new[] { icon };
            BalloonTipTitle = balloonTipTitle;
            BalloonTip = balloonTipText;
        }

        /// <summary>
        /// In the animation form, the tooltip and balloon strings stay null, and every action flag
        /// stays false unless the subclass sets it.
        /// </summary>
        protected IconStatus(Icon[] icons, TimeSpan animationInterval)
        {
            Icons = icons;
            IconAnimationInterval = animationInterval;
        }

        public string BalloonTip { get; private set; }

        public string BalloonTipTitle { get; private set; }

        [DefaultValue(ToolTipIcon.None)]
        public ToolTipIcon BalloonTipIcon { get; protected set; }

        public Icon[] Icons { get; private set; }

        public bool IsStartServiceEnabled { get; protected set; }

        public bool IsStopServiceEnabled { get; protected set; }

        public bool IsRestartServiceEnabled { get; protected set; }

        public string ToolTip { get; private set; }

        public TimeSpan IconAnimationInterval { get; private set; }
    }
}
