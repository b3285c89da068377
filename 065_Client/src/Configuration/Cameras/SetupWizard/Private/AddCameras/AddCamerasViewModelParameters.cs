/*
 * Carries the two inputs for the add-cameras view model: a password-control view model and the
 * action to run on cancel, both fixed at construction.
 */
using System;

namespace Client.Configuration.Cameras.SetupWizard.Private.AddCameras
{
    public class AddCamerasViewModelParameters
    {
        public AddCamerasViewModelParameters(ISetPasswordControlViewModel passwordViewModel, Action cancelAction)
        {
            PasswordControlViewModel = passwordViewModel;
            CancelAction = cancelAction;
        }

        public ISetPasswordControlViewModel PasswordControlViewModel { get; private set; }

        public Action CancelAction { get; private set; }
    }
}
