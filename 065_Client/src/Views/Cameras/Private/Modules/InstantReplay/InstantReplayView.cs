namespace Client.Views.Cameras.Private.Modules.InstantReplay
{
    using System.Windows;
    using System.Windows.Controls;
    
    /// <summary>
    /// The view class for a view frame which displays image and/or audio from a device telling the native Client
    /// which user controller to use for the view frame.
    /// </summary>
    internal class InstantReplayView : Control
    {
        /// <summary>
        /// Initializes static members of the <see cref="InstantReplayView"/> class.
        /// </summary>
        static InstantReplayView()
        {
            // Makes WPF look up the template keyed by this type instead of the base Control style;
            // without it the view renders nothing.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(InstantReplayView), 
                new FrameworkPropertyMetadata(typeof(InstantReplayView)));
        }
    }
}
