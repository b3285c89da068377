/*
 * One selectable option, an id with a display name; ToString returns the name, or an empty string
 * when it is null.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.Private.Component.Parameters
{
    public class EnumerationValue
    {
        public EnumerationValue(string id, string name)
        {
            this.Id = id;
            this.Name = name;
        }

        public string Id { get; set; }

        public string Name { get; set; }

        public override string ToString()
        {
            return this.Name ?? string.Empty;
        }
    }
}
