/*
 * A templated WPF control that shows a camera: the static constructor makes WPF look up its
 * default style by this type, and each instance gets the shared automation id and its own
 * automation peer for UI automation.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Peers;
using System.Windows.Controls;
using Client.Views.Cameras.Private;

namespace Client.Views.Cameras;

public class CameraView : Control
{
    /// <summary>
    /// The automation id for each camera.
    /// </summary>
    private const string AutomationId = "camera_view";

    static CameraView()
    {
        DefaultStyleKeyProperty.OverrideMetadata(typeof(CameraView), new FrameworkPropertyMetadata(typeof(CameraView)));
    }

    public CameraView()
    {
        AutomationProperties.SetAutomationId(this, AutomationId);
    }

    protected override AutomationPeer OnCreateAutomationPeer()
    {
        return new CameraViewAutomationPeer(this);
    }
}
