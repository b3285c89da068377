/*
 * Service with Start and Stop methods that take no arguments.
 */
namespace Client.Configuration.Rules.RuleHandling
{
    public interface ILiveViewActionService
    {
        void Start();

        void Stop();
    }
}
