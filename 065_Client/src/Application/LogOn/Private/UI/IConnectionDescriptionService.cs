/*
 * Builds progress and step description texts for the chosen servers.
 */
namespace Client.Application.LogOn.Private.UI;

public interface IConnectionDescriptionService
{
	string GetProgressDescription(ChosenServers chosenServers);

	string GetStepDescription(ChosenServers chosenServers);
}
