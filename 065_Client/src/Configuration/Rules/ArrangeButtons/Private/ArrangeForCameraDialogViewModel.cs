using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Globalization;
using System.Linq;
using System.Windows.Input;
using Telvonex.UI.Mvvm;
using Client.Properties;

namespace Client.Configuration.Rules.ArrangeButtons.Private
{
    /// <summary>
    /// Moves one button (the one being arranged) left or right among the buttons of a camera.
    /// </summary>
    internal class ArrangeForCameraDialogViewModel : DialogViewModelBase, IArrangeForCameraDialogViewModel
    {
        private readonly ArrangeButton arrangedButton;

        public ArrangeForCameraDialogViewModel(ArrangeButton button, IList<ArrangeButton> buttons, string cameraName)
        {
            // The arranged button replaces its stored copy (same id), or is added last when the camera lacks it.
            var ordered = buttons.Select(b => button.ButtonId.HasValue && b.ButtonId == button.ButtonId ? button : b).ToList();
            if (!ordered.Contains(button))
            {
                ordered.Add(button);
            }

            arrangedButton = button;
            Buttons = new ObservableCollection<ArrangeButton>(ordered);
            SelectedButton = Converter.To(button);
            Title = string.Format(CultureInfo.CurrentCulture, "{0} - {1}", Resources.ArrangeForCameraDialog_ButtonArrangement, cameraName);
            MoveLeftCommand = new RelayCommand(() => Move(-1), () => Index > 0);
            MoveRightCommand = new RelayCommand(() => Move(1), () => Index < Buttons.Count - 1);
        }

        public string Title { get; }

        public IList<ArrangeButton> Buttons { get; }

        public MinimalButtonViewModel SelectedButton { get; set; }

        public ICommand MoveRightCommand { get; }

        public ICommand MoveLeftCommand { get; }

        private int Index => Buttons.IndexOf(arrangedButton);

        private void Move(int offset)
        {
            int index = Index;
            int target = index + offset;
            if (index < 0 || target < 0 || target >= Buttons.Count)
            {
                return;
            }

            Buttons.RemoveAt(index);
            Buttons.Insert(target, arrangedButton);
        }
    }
}
