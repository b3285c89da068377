namespace Client.Configuration.Application.MyTelvonex {
    using System.Windows;
    using Telvonex.ClientCommunication.Servers;

    /// <summary>
    /// Interface for MyIdentity
    /// </summary>
    public interface ITelvonexIdentity {
        /// <summary>
        /// Validates the given identity.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <returns>True if the input was validated,false otherwise</returns>
        bool Validate(Window owner, string userName, string password);

        /// <summary>
        /// Displays the view for setting a identity, then sets it.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="serverId">The serverId object to see what server the user is connected to.</param>
        /// <param name="userName">Name of the user.</param>
        /// <param name="password">The password.</param>
        /// <returns>True if stored otherwise false and the user may try again.</returns>
        bool Set(Window owner, ServerId serverId, string userName, string password);

        /// <summary>
        /// Determines whether this instance has identity.
        /// </summary>
        /// <param name="owner">The owner.</param>
        /// <param name="serverId">The serverId object to see what server the user is connected to.</param>
        /// <returns>True if this instance has identity</returns>
        bool HasIdentity(Window owner, ServerId serverId);

        /// <summary>
        /// Opens the view for editing the identity. If the user updates it and provides correct credentials
        /// it will be updated.
        /// </summary>
        /// <param name="owner">The owner.</param>        
        /// <param name="serverId">The serverId object to see what server the user is connected to.</param>
        /// <returns>True if the identity is edited otherwise false</returns>
        bool Edit(Window owner, ServerId serverId);
    }
}
