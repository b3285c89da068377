/*
 * Lists what a Vmd1 configuration dialog view model exposes: the motion detection control, the WPF
 * Path for its activity bar, and an activity graph.
 */
using System.Windows.Shapes;
using Client.Configuration.Cameras.MotionDetection.Vmd1.Private;

namespace Client.Configuration.Cameras.MotionDetection.Vmd1
{
    public interface IVmd1ConfigurationDialogViewModel 
    {
        #region Commands and properties

        MotionDetectionControl MotionDetectionView { get; set; }

        Path PathActivityBar { get; set; }

        MotionDetectionActivityGraph ActivityGraph { get; set; }

        #endregion
    }
}
