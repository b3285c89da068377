using System;
using System.Windows;
using System.Windows.Media.Animation;

namespace Client.Common.UI.Behaviors.CollapseRowHeight
{
    /// <summary>
    /// Runs one animation of a dependency property and reports when it has completed.
    /// </summary>
    internal sealed class Animator
    {
        private readonly IAnimatable target;
        private readonly DependencyProperty property;
        private readonly AnimationTimeline animation;

        public Animator(IAnimatable target, DependencyProperty property, AnimationTimeline animation)
        {
            this.target = target;
            this.property = property;
            this.animation = animation;
        }

        /// <summary>
        /// The callback, if any, runs once the animation has completed.
        /// </summary>
        public void BeginAnimation(Action animationCompletedCallback)
        {
            if (animationCompletedCallback != null)
            {
                animation.Completed += (sender, e) => animationCompletedCallback();
            }

            target.BeginAnimation(property, animation);
        }
    }
}
