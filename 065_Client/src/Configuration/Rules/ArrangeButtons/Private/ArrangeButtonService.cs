using System;
using System.Collections.Generic;
using System.Linq;
using Telvonex.Core.DependencyInjection;
using Telvonex.UI.Mvvm;
using Client.Configuration.Rules.ButtonHandling;

namespace Client.Configuration.Rules.ArrangeButtons.Private
{
    /// <summary>
    /// Places action buttons: the order of a camera's buttons (in a dialog) and the position of a new button on a map.
    /// </summary>
    [SingleInstance]
    internal class ArrangeButtonService : IArrangeButtonService
    {
        /// <summary>Map positions are relative (0..1); a new button is stepped by this much past taken spots.</summary>
        private const double PositionStep = 0.05;

        private readonly IViewService viewService;

        public ArrangeButtonService(IViewService viewService)
        {
            this.viewService = viewService;
        }

        public ArrangeResult ArrangeForCamera(ArrangeButton button, IList<ArrangeButton> buttons, string cameraName, IViewModelBase parentViewModel)
        {
            var viewModel = new ArrangeForCameraDialogViewModel(button, buttons, cameraName);
            if (viewService.ShowDialog<ArrangeForCameraDialog>(parentViewModel, viewModel) == true)
            {
                return new ArrangeResult(false, viewModel.Buttons.ToList());
            }

            return new ArrangeResult(true, buttons);
        }

        public void SetNextAvailablePositionOnMap(ButtonMapBinding newButtonMapBinding, IEnumerable<ButtonMapBinding> allMapBindingsOnMap, double posX, double posY)
        {
            var others = allMapBindingsOnMap.Where(b => !ReferenceEquals(b, newButtonMapBinding)).ToList();
            double x = posX;
            double y = posY;
            // Left to right, then the next row; after the whole map the first candidate is kept.
            for (int tries = 0; tries < (int)((1 / PositionStep) + 1) * (int)((1 / PositionStep) + 1) && IsTaken(others, x, y); tries++)
            {
                x += PositionStep;
                if (x > 1)
                {
                    x = 0;
                    y = y + PositionStep > 1 ? 0 : y + PositionStep;
                }
            }

            if (IsTaken(others, x, y))
            {
                x = posX;
                y = posY;
            }

            newButtonMapBinding.PosX = x;
            newButtonMapBinding.PosY = y;
        }

        private static bool IsTaken(IEnumerable<ButtonMapBinding> bindings, double x, double y)
        {
            return bindings.Any(b => Math.Abs(b.PosX - x) < PositionStep / 2 && Math.Abs(b.PosY - y) < PositionStep / 2);
        }
    }
}
