using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Private.Modules.Live
{
    /// <summary>
    /// Lookless control whose look comes from a style keyed by its own type.
    /// </summary>
    internal class LiveModuleView : Control
    {
        /// <summary>Initializes static members of the <see cref="LiveModuleView" /> class.</summary>
        /// <remarks>
        /// Explicit static constructor to tell C# compiler not to mark type as before field init.
        /// Create metadata that uses the key (LiveModuleView) to refer/use same style as parent type. For example
        /// static ctr would have a call like: New FrameworkPropertyMetadata(GetType()) to allow us to redefine/use
        /// matching style type to UserControl.
        /// https://msdn.microsoft.com/en-us/library/system.windows.frameworkelement.defaultstylekeyproperty%28v=vs.110%29.aspx?f=255&amp;MSPPError=-2147217396
        /// </remarks>
        static LiveModuleView()
        {
            // Points the default style key at this type, so WPF uses the LiveModuleView theme
            // style and not the base Control style.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(LiveModuleView), new FrameworkPropertyMetadata(typeof(LiveModuleView)));
        }
    }
}
