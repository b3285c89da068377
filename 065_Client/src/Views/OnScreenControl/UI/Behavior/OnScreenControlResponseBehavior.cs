/*
 * Fades a response element in when it loads and out again afterwards, then removes the response
 * from the window view model. On load it takes the enclosing OnScreenControlOverlay's DataContext
 * as the view model and starts the fade-in. When the fade-in completes, the fade-out starts unless
 * the pointer is over the element. Hovering stops both fades and holds the element visible, and
 * leaving starts the fade-out. The fade-out's completion calls RemoveResponse with the element's
 * DataContext.
 */
using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media.Animation;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;

namespace Client.Views.OnScreenControl.UI.Behavior
{
    /// <summary>
    /// Controls the fade in and fade out animation of OnScreenControl responses
    /// </summary>
    public class OnScreenControlResponseBehavior : BehaviorBase<FrameworkElement>
    {
        /// <summary>
        /// Stays null when no overlay with a window view model is found, and then nothing is
        /// removed after the fade-out.
        /// </summary>
        private OnScreenControlWindowViewModel viewModel;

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
            // Both storyboards are built here, before OnLoaded can begin the fade-in.
            CreateFadeInAnimation();
            CreateFadeOutAnimation();
        }

        /// <summary>
        /// Stops and removes both storyboards and unhooks the completion handlers, so a late
        /// Completed cannot fire for a detached element.
        /// </summary>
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

        private void CreateFadeInAnimation()
        {
            const double FadedOutOpacity = 0d;
            const double OpacityDisappearanceFactor = 0.7d;
            const double WaitTimeInSeconds = 5d;

            // An exponential ease-out with exponent 10 does almost all its rising early. After 1.5
            // of the 5 seconds the eased progress is about 0.95, so the opacity is about 0.665.
            // The rest of the duration holds the element near 0.7 before the fade-out begins.
            fadeInAnimation = new DoubleAnimation
            {
                From = FadedOutOpacity,
                To = OpacityDisappearanceFactor,
                Duration = new Duration(TimeSpan.FromSeconds(WaitTimeInSeconds)),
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
            // A linear fall from 0.7 to 0 over 5 seconds. Starting explicitly from 0.7 matches the
            // opacity that hover pins.
            fadeOutAnimation = new DoubleAnimation
            {
                From = 0.7d,
                To = 0d,
                Duration = new Duration(TimeSpan.FromSeconds(5d))
            };

            fadeOutAnimation.Completed += OnCloseCompleted;
            Storyboard.SetTarget(fadeOutAnimation, AssociatedObject);
            Storyboard.SetTargetProperty(fadeOutAnimation, new PropertyPath(UIElement.OpacityProperty));
            closeStoryboard = new Storyboard();
            closeStoryboard.Children.Add(fadeOutAnimation);
        }

        private void OnOpenCompleted(object sender, EventArgs e)
        {
            // If the pointer is over the element when the fade-in ends, the fade-out waits for
            // OnMouseLeave instead.
            if (!AssociatedObject.IsMouseOver)
            {
                closeStoryboard.Begin();
            }
        }

        private void OnCloseCompleted(object sender, EventArgs e)
        {
            // The DataContext is passed as an OnScreenControlResponse, or as null if it is some
            // other type.
            viewModel?.RemoveResponse(AssociatedObject.DataContext as OnScreenControlResponse);
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            var parent = AssociatedObject.FindVisualParent<OnScreenControlOverlay>();
            viewModel = parent?.DataContext as OnScreenControlWindowViewModel;
            openStoryboard.Begin();
        }

        private void OnMouseEnter(object sender, MouseEventArgs e)
        {
            // Stopping the storyboards drops their animated opacity, so the locally set 0.7 below
            // becomes the visible value.
            openStoryboard.Stop();
            closeStoryboard.Stop();
            AssociatedObject.Opacity = 0.7d;
        }

        private void OnMouseLeave(object sender, MouseEventArgs e)
        {
            // Restarts the fade-out from 0.7 each time the pointer leaves, so repeated hovering
            // postpones removal.
            closeStoryboard.Begin();
        }
    }
}
