/*
 * Exposes the view elements of the Vmd1 configuration dialog: the motion detection control, an
 * activity bar Path and an activity graph. All three are nullable and settable, so each can be
 * unset until it is assigned.
 */
using Client.Configuration.Cameras.MotionDetection.Vmd1.Private;
using MotionDetectionActivityGraph = Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private.MotionDetectionActivityGraph;
using Client.Configuration.Cameras.MotionDetection.LegacyVmd.Private;
using System.Windows.Shapes;

namespace Client.Configuration.Cameras.MotionDetection.LegacyVmd
{
    public interface IVmd1ConfigurationDialogViewModel
    {
        MotionDetectionControl? MotionDetectionView { get; set; }

        Path? PathActivityBar { get; set; }

        MotionDetectionActivityGraph? ActivityGraph { get; set; }
    }
}
