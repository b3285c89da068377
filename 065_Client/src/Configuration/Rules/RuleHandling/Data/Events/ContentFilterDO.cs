/*
 * Holds one named filter value and a flag saying whether it refers to a state.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Events
{
    public class ContentFilterDO
    {
        public string Name { get; set; }
        public string Value { get; set; }
        public bool IsState { get; set; }
    }
}
