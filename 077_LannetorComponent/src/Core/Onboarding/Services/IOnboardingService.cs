/*
 * Contract for one asynchronous, cancellable step that onboards the component.
 */
using System.Threading;
using System.Threading.Tasks;

namespace Lannetor.Component.Core.Onboarding.Services;

public interface IOnboardingService
{
    Task OnboardComponent(CancellationToken ct);
}
