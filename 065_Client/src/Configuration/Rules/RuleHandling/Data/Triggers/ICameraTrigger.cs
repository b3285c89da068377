/*
 * Trigger with a nullable camera id, so a camera may be unset.
 */
namespace Client.Configuration.Rules.RuleHandling.Data.Triggers
{
    public interface ICameraTrigger
    {
        int? Camera { get; set; }
    }
}
