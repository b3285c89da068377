/*
 * Describes one change to a button configuration: the id of the button, the configuration object
 * and the action to apply, all fixed by the constructor.
 */
namespace Client.Configuration.Rules.ButtonHandling
{
    public class ButtonConfigurationUpdate
    {
        public ButtonConfigurationUpdate(int buttonConfigurationId, ButtonConfiguration button, ButtonConfigurationAction action)
        {
            // The id comes from its own parameter and is not read from button.Id.
            ButtonId = buttonConfigurationId;
            Button = button;
            Action = action;
        }

        public int ButtonId { get; private set; }

        public ButtonConfiguration Button { get; private set; }

        public ButtonConfigurationAction Action { get; private set; }
    }
}
