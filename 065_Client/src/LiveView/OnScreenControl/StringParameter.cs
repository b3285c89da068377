/*
 * Adds the currently selected text value to ParameterBase.
 */
namespace Client.LiveView.OnScreenControl
{
    public class StringParameter : ParameterBase
    {
        public string SelectedValue { get; set; }
    }
}
