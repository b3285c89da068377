/*
 * Wraps a button id string; unlike IdDto, it has no custom equality or ordering, so comparisons
 * use references.
 */
namespace ExternalApi.AcsApi.Services.ActionButton.Dtos
{
    public class ActionButtonIdDto
    {
        public ActionButtonIdDto(string id)
        {
            Id = id;
        }

        public string Id { get; }
    }
}
