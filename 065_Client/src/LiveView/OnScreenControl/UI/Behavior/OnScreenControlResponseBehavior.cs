/*
 * Fades a response element in when it loads, holds it visible while the pointer is over it, then
 * fades it out and asks the overlay's view model to remove the response it shows. Initialize hooks
 * the mouse and Loaded events and builds two storyboards that both animate the element's Opacity.
 * Uninitialize stops and removes them and unhooks every handler. Loading starts the fade-in. When
 * the fade-in completes, the fade-out starts only if the pointer is elsewhere. Leaving the element
 * starts the fade-out too, and the response is removed only when the fade-out completes.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

using Client.Common.UI.UIHelpers;

namespace Client.LiveView.OnScreenControl.UI.Behavior
{
    public class OnScreenControlResponseBehavior : Telvonex.UI.Mvvm.BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Set in OnLoaded from the enclosing overlay's DataContext; while it is null, a finished
        /// fade-out removes nothing.
        /// </summary>
        private OnScreenControlOverlayViewModel viewModel;
        private DoubleAnimation fadeOutAnimation;
        private DoubleAnimation fadeInAnimation;
        private Storyboard openStoryboard;
        private Storyboard closeStoryboard;

        #region AttachedPropertyBehavior overrides
        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.MouseEnter += OnMouseEnter;
            AssociatedObject.MouseLeave += OnMouseLeave;
            AssociatedObject.Loaded += OnLoaded;

            // Both storyboards are built here because SetTarget needs AssociatedObject, and
            // OnLoaded and the mouse handlers assume the storyboards already exist.
            CreateFadeInAnimation();
            CreateFadeOutAnimation();
        }

        protected override void Uninitialize()
        {
            openStoryboard.Stop();
            closeStoryboard.Stop();
            fadeInAnimation.Completed -= OnOpenCompleted;
            fadeOutAnimation.Completed -= OnCloseCompleted;
            openStoryboard.Remove();
            closeStoryboard.Remove();

            AssociatedObject.MouseEnter -= OnMouseEnter;
            AssociatedObject.MouseLeave -= OnMouseLeave;
            AssociatedObject.Loaded -= OnLoaded;
        }
        #endregion

        #region Private methods
        private void CreateFadeInAnimation()
        {
            // With EaseOut and exponent 10, almost all of the change comes early: after 1.5 of the
            // 5 seconds the eased progress is about 0.95, so opacity is near 0.67. Completed still
            // fires only at 5 seconds.
            fadeInAnimation = new DoubleAnimation
            {
                From = 0.0,
                To = 0.7,
                Duration = TimeSpan.FromSeconds(5),
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseOut,
                    Exponent = 10
                }
            };
            fadeInAnimation.Completed += OnOpenCompleted;
            Storyboard.SetTarget(fadeInAnimation, AssociatedObject);
            Storyboard.SetTargetProperty(fadeInAnimation, new PropertyPath(UIElement.OpacityProperty));

            openStoryboard = new Storyboard();
            openStoryboard.Children.Add(fadeInAnimation);
        }

        private void CreateFadeOutAnimation()
        {
            // This fade is linear over 5 seconds. Because From is set, the element jumps to 0.7
            // when the fade begins, whatever its opacity was at that moment.
            fadeOutAnimation = new DoubleAnimation
            {
                From = 0.7,
                To = 0.0,
                Duration = TimeSpan.FromSeconds(5)
            };
            fadeOutAnimation.Completed += OnCloseCompleted;
            Storyboard.SetTarget(fadeOutAnimation, AssociatedObject);
            Storyboard.SetTargetProperty(fadeOutAnimation, new PropertyPath(UIElement.OpacityProperty));

            closeStoryboard = new Storyboard();
            closeStoryboard.Children.Add(fadeOutAnimation);
        }
        #endregion

        #region Event handlers
        private void OnOpenCompleted(object sender, EventArgs e)
        {
            // If the pointer is over the element, it stays at 0.7 and MouseLeave starts the
            // fade-out later.
            if (!AssociatedObject.IsMouseOver)
            {
                closeStoryboard.Begin();
            }
        }

        private void OnCloseCompleted(object sender, EventArgs e)
        {
            viewModel?.RemoveResponse(AssociatedObject.DataContext as OnScreenControlResponse);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // The view model is looked up at load time, when the element has a visual parent to
            // search from.
            var parent = AssociatedObject.FindVisualParent<OnScreenControlOverlay>();
            viewModel = parent?.DataContext as OnScreenControlOverlayViewModel;

            openStoryboard.Begin();
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Stopping both storyboards releases their hold on Opacity, so the local value set
            // below takes effect instead of being overridden by an animation.
            openStoryboard.Stop();
            closeStoryboard.Stop();

            AssociatedObject.Opacity = 0.7;
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            closeStoryboard.Begin();
        }
        #endregion
    }
}
