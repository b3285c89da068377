/*
 * Immutable id and name pair returned by the system facade. The constructor stores both strings
 * without checking them.
 */
namespace ExternalApi.PrirorioApi.Common.ServerManagement.Dtos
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
