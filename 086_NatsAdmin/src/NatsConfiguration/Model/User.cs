namespace NatsAdmin.NatsConfiguration.Model
{
	/// <summary>
	/// A NATS broker user.
	/// </summary>
	/// <param name="Username">The user's name.</param>
	/// <param name="PublishPermissions">The user's publish permissions.</param>
	/// <param name="SubscribePermissions">The user's subscribe permissions.</param>
	/// <remarks>A positional constructor is used. This approach automatically generates an
	/// immutable record type with all the properties specified in the constructor parameters.</remarks>
	internal sealed record User(string Username, Permissions PublishPermissions, Permissions SubscribePermissions);
}
