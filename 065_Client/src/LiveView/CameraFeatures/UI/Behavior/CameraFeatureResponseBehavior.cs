/*
 * Fades a response element in to 0.7 opacity when it loads, fades it out, and then removes its
 * response from the enclosing overlay's view model. Fading in is followed directly by fading out
 * unless the pointer is over the element. Hovering stops both storyboards and holds the element at
 * 0.7, and leaving starts the fade-out again. Initialize must run before Loaded fires, because
 * OnLoaded starts a storyboard that Initialize creates.
 */
using Client.Common.UI.UIHelpers;
using Telvonex.UI.Mvvm;
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;

namespace Client.LiveView.CameraFeatures.UI.Behavior
{
    public class CameraFeatureResponseBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Set on Loaded; it stays null when no CameraFeatureOverlay parent is found, and removal
        /// is then skipped.
        /// </summary>
        private CameraFeatureOverlayViewModel viewModel;
        private DoubleAnimation fadeOutAnimation;
        private DoubleAnimation fadeInAnimation;
        private Storyboard openStoryboard;
        private Storyboard closeStoryboard;

        protected override void Initialize()
        {
            base.Initialize();
            AssociatedObject.MouseEnter += OnMouseEnter;
            AssociatedObject.MouseLeave += OnMouseLeave;
            AssociatedObject.Loaded += OnLoaded;

            CreateFadeInAnimation();
            CreateFadeOutAnimation();
        }

        protected override void Uninitialize()
        {
            // The storyboards are stopped and removed, and their Completed handlers detached, so
            // no completion can fire after the behavior is gone.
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

        private void CreateFadeInAnimation()
        {
            // The ease-out with exponent 10 puts almost all of the rise at the start of the 5
            // seconds.
            fadeInAnimation = new DoubleAnimation
            {
                From = 0,
                To = 0.7,
                Duration = new Duration(TimeSpan.FromSeconds(5.0)),
                EasingFunction = new ExponentialEase
                {
                    EasingMode = EasingMode.EaseOut,
                    Exponent = 10.0
                }
            };
            // Completion hands over to the fade-out through OnOpenCompleted.
            fadeInAnimation.Completed += OnOpenCompleted;
            Storyboard.SetTarget(fadeInAnimation, AssociatedObject);
            Storyboard.SetTargetProperty(fadeInAnimation, new PropertyPath(UIElement.OpacityProperty));

            openStoryboard = new Storyboard();
            openStoryboard.Children.Add(fadeInAnimation);
        }

        private void CreateFadeOutAnimation()
        {
            // Fades linearly. Because From is fixed at 0.7, every fade-out starts from 0.7
            // whatever the current opacity.
            fadeOutAnimation = new DoubleAnimation
            {
                From = 0.7,
                To = 0,
                Duration = new Duration(TimeSpan.FromSeconds(5.0))
            };
            fadeOutAnimation.Completed += OnCloseCompleted;
            Storyboard.SetTarget(fadeOutAnimation, AssociatedObject);
            Storyboard.SetTargetProperty(fadeOutAnimation, new PropertyPath(UIElement.OpacityProperty));

            closeStoryboard = new Storyboard();
            closeStoryboard.Children.Add(fadeOutAnimation);
        }

        private void OnOpenCompleted(object sender, EventArgs e)
        {
            // With the pointer over the element it stays visible, and OnMouseLeave starts the
            // fade-out later.
            if (!AssociatedObject.IsMouseOver)
            {
                closeStoryboard.Begin();
            }
        }

        private void OnCloseCompleted(object sender, EventArgs e)
        {
            // If the DataContext is not a CameraFeatureResponse, null is passed.
            viewModel?.RemoveResponse(AssociatedObject.DataContext as CameraFeatureResponse);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var parentOverlay = DataBindingHelper.FindVisualParent<CameraFeatureOverlay>(AssociatedObject);
            viewModel = parentOverlay?.DataContext as CameraFeatureOverlayViewModel;
            // Runs after the view model lookup, so a completed fade can reach it.
            openStoryboard.Begin();
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Stopping releases the animations' hold on Opacity, so the local value set next is
            // what shows.
            openStoryboard.Stop();
            closeStoryboard.Stop();
            AssociatedObject.Opacity = 0.7;
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            closeStoryboard.Begin();
        }
    }
}
