/*
 * Button placement contract: arranging one button among others for a named camera, which yields an
 * ArrangeResult, and picking the next available map position for a new binding.
 */
using System.Collections.Generic;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Configuration.Rules.ArrangeButtons
{
    public interface IArrangeButtonService
    {
        ArrangeResult ArrangeForCamera(ArrangeButton button, IList<ArrangeButton> buttons, string cameraName, IViewModelBase parentViewModel);

        /// <summary>
        /// posX and posY give the position to start from, and every existing binding on the map is
        /// passed in.
        /// </summary>
        void SetNextAvailablePositionOnMap(ButtonMapBinding newButtonMapBinding, IEnumerable<ButtonMapBinding> allMapBindingsOnMap, double posX, double posY);
    }
}
