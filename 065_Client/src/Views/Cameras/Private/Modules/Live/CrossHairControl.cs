/*
 * Gives the crosshair its own control type, whose default style key points at that type so the
 * default style for this class defines its look.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace Client.Views.Cameras.Private.Modules.Live
{
    /// <summary>
    /// Holds no state or logic; MechanicalPtzPanel only requires it as a named template part.
    /// </summary>
    public class CrossHairControl : Control
    {
        [SuppressMessage("Microsoft.Performance", "CA1810:InitializeReferenceTypeStaticFieldsInline", Justification = "This is how custom controls are defined in WPF.")]
        static CrossHairControl()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(CrossHairControl), new FrameworkPropertyMetadata(typeof(CrossHairControl)));
        }
    }
}
