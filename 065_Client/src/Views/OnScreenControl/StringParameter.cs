/*
 * Parameter whose chosen value is free text.
 */
namespace Client.Views.OnScreenControl
{
    public class StringParameter : ParameterBase
    {
        public string SelectedValue { get; set; }
    }
}
