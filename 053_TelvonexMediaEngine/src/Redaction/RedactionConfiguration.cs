/*
 * Turns redaction on or off. The shared NoRedaction instance comes from the parameterless
 * constructor, so its IsUsingRedaction keeps the default false.
 */
namespace Telvonex.MediaEngine.Redaction
{
    public class RedactionConfiguration
    {
        public static readonly RedactionConfiguration NoRedaction = new RedactionConfiguration();

        public RedactionConfiguration(bool isUsingRedaction)
        {
            IsUsingRedaction = isUsingRedaction;
        }

        RedactionConfiguration()
        {
        }

        public bool IsUsingRedaction { get; }
    }
}
