/*
 * Drives a WPF Frame's back, forward and URI navigation through bindable commands. A Frame
 * normally reaches the controller through the FrameController attached property. Setting it on a
 * Frame stores that Frame on the new controller and clears it from the controller previously
 * attached. Every command's can-execute check returns false while no Frame is linked.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Telvonex.UI.Mvvm;

namespace Client.LiveView.Views.UI
{
    public class FrameController : Notifier, IFrameController
    {
        public FrameController()
        {
            GoBackCommand = new RelayCommand(GoBack, CanGoBack);
            GoForwardCommand = new RelayCommand(GoForward, CanGoForward);
            NavigateCommand = new RelayCommand(Navigate, CanNavigate);
        }

        public Frame Frame
        {
            get { return Property(() => Frame); }
            set { Property(() => Frame, value); }
        }

        public ICommand GoBackCommand
        {
            get { return Property(() => GoBackCommand); }
            set { Property(() => GoBackCommand, value); }
        }

        public ICommand GoForwardCommand
        {
            get { return Property(() => GoForwardCommand); }
            set { Property(() => GoForwardCommand, value); }
        }

        public ICommand NavigateCommand
        {
            get { return Property(() => NavigateCommand); }
            set { Property(() => NavigateCommand, value); }
        }

        public static IFrameController GetFrameController(DependencyObject dependencyObject)
        {
            return (IFrameController)dependencyObject.GetValue(FrameControllerProperty);
        }

        public static void SetFrameController(DependencyObject dependencyObject, IFrameController frameController)
        {
            dependencyObject.SetValue(FrameControllerProperty, frameController);
        }

        /// <summary>
        /// Changing the attached value runs OnFrameControllerChanged, which links the new
        /// controller to the frame and unlinks the old one.
        /// </summary>
        public static readonly DependencyProperty FrameControllerProperty =
            DependencyProperty.RegisterAttached("FrameController", typeof(IFrameController), typeof(FrameController), new PropertyMetadata(OnFrameControllerChanged));

        /// <summary>
        /// Back and forward availability comes from the Frame's own journal once a Frame is linked.
        /// </summary>
        public bool CanGoBack()
        {
            if (Frame == null)
                return false;

            return Frame.CanGoBack;
        }

        public void GoBack()
        {
            Frame.GoBack();
        }

        public bool CanGoForward()
        {
            if (Frame == null)
                return false;

            return Frame.CanGoForward;
        }

        public void GoForward()
        {
            Frame.GoForward();
        }

        private static void OnFrameControllerChanged(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs e)
        {
            // The cast means this property may only be attached to a Frame. Only FrameController
            // instances are linked; any other IFrameController value is stored without being given
            // the Frame.
            var frame = (Frame)dependencyObject;
            var frameController = e.NewValue as FrameController;
            if (frameController != null)
                frameController.Frame = frame;

            var oldFrameController = e.OldValue as FrameController;
            if (oldFrameController != null)
                oldFrameController.Frame = null;
        }

        /// <summary>
        /// Accepts only strings that Uri.TryCreate can parse as relative or absolute. A non-string
        /// parameter becomes null, which TryCreate rejects.
        /// </summary>
        private bool CanNavigate(object parameter)
        {
            if (Frame == null)
                return false;

            var url = parameter as string;
            return Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out _);
        }

        /// <summary>
        /// Parses the string the same way CanNavigate does and relies on that check having passed
        /// before navigating.
        /// </summary>
        private void Navigate(object parameter)
        {
            var url = parameter as string;
            Uri.TryCreate(url, UriKind.RelativeOrAbsolute, out var uri);
            Frame.Navigate(uri);
        }
    }
}
