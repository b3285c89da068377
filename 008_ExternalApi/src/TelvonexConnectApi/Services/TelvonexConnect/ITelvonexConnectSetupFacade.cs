using ExternalApi.TelvonexConnectApi.Services.TelvonexConnect.Dtos;
using System.ServiceModel;
using System.Threading.Tasks;

namespace ExternalApi.TelvonexConnectApi.Services.TelvonexConnect
{
    /// <summary>
    /// Reports whether adding or removing a site succeeded, replying to the matching button event.
    /// </summary>
    [ServiceContract]
    public interface ITelvonexConnectSetupFacade
    {
        /// <summary>
        /// Report if the add of the site was successful
        /// Should be used as a response for a button event, i.e. BeginAddSite
        /// </summary>
        /// <param name="systemAddedResult">The id of the site.</param>
        /// <returns>Task</returns>
        Task ReportSystemAddedAsync(SystemAddedResultDto systemAddedResult);

        /// <summary>
        /// Report if the removal of the site was successful
        /// Should be used as a response for a button event, i.e. BeginRemoveSite
        /// </summary>
        /// <param name="systemRemovedResult">The id of the site.</param>
        /// <returns>Task</returns>
        Task ReportSystemRemovedAsync(SystemRemovedResultDto systemRemovedResult);
    }
}
