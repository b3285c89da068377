/*
 * Binds a camera view frame's image enhancement switch and level to a tool view. Both properties
 * read and write the frame directly. A DependencyPropertyListener turns changes to the two
 * matching dependency properties into a notification for all properties. OnLoaded registers on
 * whatever frame is current when it runs, so CameraViewFrameViewModel should be set first. Setting
 * it later does not re-register.
 */
using System;
using Telvonex.UI.Mvvm;
using Client.Common.UI.UIHelpers;
using Client.LiveView.Views.Data;
using Client.LiveView.Views.UI;
using Client.LiveView.WorkspaceLiveView.ImageEnhancement;
using System.Windows.Input;

namespace Client.LiveView.WorkspaceLiveView.Private.ImageEnhancement
{
    public class ImageEnhancementToolViewModel : ViewModelBase, IImageEnhancementToolViewModel
    {
        private readonly DependencyPropertyListener propertyListener;

        public ImageEnhancementToolViewModel(DependencyPropertyListener dependencyPropertyListener)
        {
            propertyListener = dependencyPropertyListener;
        }

        public ICommand MouseLeftButtonUpCommand
        {
            get { return Get<ICommand>(); }
            set { Set(value); }
        }

        public CameraViewFrameViewModel CameraViewFrameViewModel
        {
            get { return Get<CameraViewFrameViewModel>(); }
            set
            {
                Set(value);
                // A new view model changes CameraViewFrame and both values derived from it, so
                // everything is re-notified.
                NotifyAllPropertiesChanged();
            }
        }

        public CameraViewFrameDO CameraViewFrame
        {
            get
            {
                if (CameraViewFrameViewModel == null)
                    return CameraViewFrameDO.NullCameraViewFrame;

                return CameraViewFrameViewModel.ViewFrame;
            }
        } 

        public bool IsImageEnhancementEnabled 
        {
            get { return CameraViewFrame.IsImageEnhancementEnabled; }
            set { CameraViewFrame.IsImageEnhancementEnabled = value; }
        }

        public double ImageEnhancementLevel 
        {
            get { return CameraViewFrame.ImageEnhancementLevel; }
            set { CameraViewFrame.ImageEnhancementLevel = value; }
        }

        public override void OnLoaded()
        {
            // Earlier registrations are cleared first, so repeated loads do not stack duplicate
            // handlers.
            propertyListener.UnregisterAll();
            propertyListener.Register(CameraViewFrame, CameraViewFrameDO.ImageEnhancementEnabledProperty,
                                      OnImageEnhancementEnabledChanged);
            propertyListener.Register(CameraViewFrame, CameraViewFrameDO.ImageEnhancementLevelProperty,
                                      OnImageEnhancementLevelChanged);

            base.OnLoaded();
        }

        public override void OnUnloaded()
        {
            // Unregistering on unload leaves the frame holding no handlers that point back to this
            // view model.
            propertyListener.UnregisterAll();
            base.OnUnloaded();
        }

        private void OnImageEnhancementLevelChanged(object sender, EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }

        private void OnImageEnhancementEnabledChanged(object sender, EventArgs e)
        {
            NotifyAllPropertiesChanged();
        }
    }
}
