/*
 * Abstract base that gives every button binding the id of the button configuration it belongs to.
 */
namespace Client.Configuration.Rules.ButtonHandling
{
    public abstract class ButtonBinding
    {
        public int ButtonConfigurationId { get; set; }
    }
}
