namespace Server.Common
{
    /// <summary>
    /// Starts and stops the server that ServerInitializer built.
    /// </summary>
    public interface IServerController
    {
        void StartServer();

        void StopServer();

        void Resume();
    }
}
