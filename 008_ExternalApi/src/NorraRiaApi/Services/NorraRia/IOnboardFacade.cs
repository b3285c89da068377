/*
 * Interface marked as a System.ServiceModel service contract, with one asynchronous method that
 * receives the onboarding result.
 */
using System.ServiceModel;
using System.Threading.Tasks;
using ExternalApi.NorraRiaApi.Services.NorraRia.Dtos;

namespace ExternalApi.NorraRiaApi.Services.NorraRia
{
    [ServiceContract]
    public interface IOnboardFacade
    {
        Task SystemOnboardedAsync(SystemOnboardingResultDto systemOnboardingResult);
    }
}
