/*
 * Immutable id and name pair returned by ISystemFacade.GetSystemAsync; both strings are stored
 * unchecked, so either may be null.
 */
namespace Telvonex.PrirorioApi.Common.ServerManagement.Dtos
{
    public class SystemDto
    {
        public SystemDto(string id, string name)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }

        public string Name { get; }
    }
}
