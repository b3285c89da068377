/*
 * Three registration states. None is the enum's default value.
 */
namespace Client.Configuration.ConnectedServices.CloudManagement.Private
{
    public enum RegistrationStatus
    {
        None,
        Partial,
        Full
    }
}
