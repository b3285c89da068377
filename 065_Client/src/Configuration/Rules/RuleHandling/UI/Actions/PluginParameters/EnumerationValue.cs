/*
 * Holds the id and display name of one enumeration option; the id is what gets matched and saved.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Actions.PluginParameters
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
    }
}
