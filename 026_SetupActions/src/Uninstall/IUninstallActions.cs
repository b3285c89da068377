namespace SetupActions.Uninstall
{
     /// <summary>
     /// Defines the behaviour of the uninstallation custom actions command line application.
     /// </summary>
     public interface IUninstallActions
     {
          /// <summary>
          /// Run the uninstallation custom actions.
          /// </summary>
          /// <param name="arguments">The arguments that are passed to the application.</param>
          /// <returns>A Windows error code that indicates the success or failure of the actions.</returns>
          int Run(string[] arguments);
     }
}
