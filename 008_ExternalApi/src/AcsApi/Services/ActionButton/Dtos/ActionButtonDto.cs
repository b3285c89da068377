/*
 * Describes one action button: its id, whether it toggles, its label and tooltip, a second label
 * named UntoggleLabel, and its current state.
 */
namespace ExternalApi.AcsApi.Services.ActionButton.Dtos
{
    public class ActionButtonDto
    {
        public ActionButtonDto(
            ActionButtonIdDto id,
            bool isToggleButton,
            string label,
            string toolTip,
            string untoggleLabel,
            ButtonStateDto buttonState)
        {
            Id = id;
            IsToggleButton = isToggleButton;
            Label = label;
            Tooltip = toolTip;
            // Stored even when IsToggleButton is false, because the constructor does not tie the
            // two together.
            UntoggleLabel = untoggleLabel;
            ButtonState = buttonState;
        }

        public ActionButtonIdDto Id { get; }

        public bool IsToggleButton { get; }

        public string Label { get; }

        public string Tooltip { get; }

        public string UntoggleLabel { get; }

        public ButtonStateDto ButtonState { get; }
    }
}
