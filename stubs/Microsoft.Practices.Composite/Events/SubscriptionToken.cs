// Stand-in for Prism 2's Microsoft.Practices.Composite.Events.SubscriptionToken.
namespace Microsoft.Practices.Composite.Events
{
    public class SubscriptionToken
    {
    }
}
