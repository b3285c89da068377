using System.Collections.Generic;
using Client.Configuration.Rules.RuleHandling.UI.Triggers.Private.Manual.Data;

namespace Client.Configuration.Rules.ManualTriggerWizard.Private
{
    /// <summary>
    /// List entry standing for a selection of several cameras. SelectedCameras starts empty, never
    /// null.
    /// </summary>
    internal class MultipleCamerasSelectedViewModel : CameraViewModel
    {
        public MultipleCamerasSelectedViewModel(int id, string name)
            : base(id, name, false)
        {
            SelectedCameras = new List<CameraViewModel>();
        }

        /// <summary>
        /// Property for the selected camera labels in an instance of the BindableCameraSelectionControl when multiple cameras are selected.
        /// </summary>
        /// <remarks>
        /// Displayed only when the selection in the BindableCameraSelectionControl contains multiple cameras.
        /// </remarks>
        public IList<CameraViewModel> SelectedCameras { get; set; }
    }
}
