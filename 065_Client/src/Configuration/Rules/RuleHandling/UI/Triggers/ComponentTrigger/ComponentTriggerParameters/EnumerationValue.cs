/*
 * One option of an enumeration parameter, pairing its id, which is the stored value, with its
 * name.
 */
namespace Client.Configuration.Rules.RuleHandling.UI.Triggers.ComponentTrigger.ComponentTriggerParameters
{
    public class EnumerationValue
    {
        public EnumerationValue(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; set; }

        public string Name { get; set; }
    }
}
