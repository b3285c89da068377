namespace CA.Core.RegistryAccess
{
  using System;
  using Microsoft.Win32;

  /// <summary>
  /// Provides a method to create an <see cref="IRegistryAccessor"/>. 
  /// </summary>
  public class RegistryAccessorFactory : IRegistryAccessorFactory
  {
    /// <summary>
    /// This constant is not read by any of the methods below.
    /// </summary>
    private const bool IsUsing64BitRegistry = true;

    /// <summary>
    /// Create a simplified accessor to a given registry path.
    /// </summary>
    /// <param name="hive">The registry hive.</param>
    /// <param name="registryView">The registry view.</param>
    /// <param name="basePath">The registry path.</param>
    /// <returns>The <see cref="IRegistryAccessor"/>.</returns>
    public IRegistryAccessor Create(RegistryHive hive, RegistryView registryView, string basePath)
    {
      // Each call builds a new accessor that has its own wrapper and parser.
      return new RegistryAccessor(hive, registryView, basePath);
    }

    /// <summary>
    /// Create a simplified accessor to a given path in the local machine registry hive (local 64 bit machine).
    /// </summary>
    /// <param name="path">
    /// The path.
    /// </param>
    /// <returns>
    /// The <see cref="IRegistryAccessor"/>.
    /// </returns>
    public IRegistryAccessor CreateLocal64(string path)
    {
      return this.Create(RegistryHive.LocalMachine, RegistryView.Registry64, path);
    }

    /// <summary>
    /// Create a simplified accessor to a given path in the local machine registry hive (local 32 bit machine).
    /// </summary>
    /// <param name="path">
    /// The path.
    /// </param>
    /// <returns>
    /// The <see cref="IRegistryAccessor"/>.
    /// </returns>
    public IRegistryAccessor CreateLocal32(string path)
    {
      return this.Create(RegistryHive.LocalMachine, RegistryView.Registry32, path);
    }

    /// <summary>
    /// Creates a simplified accessor to a given path in the local machine hive. On a 64 bit operating system the 64 bit registry view is used, otherwise the 32 bit view.
    /// </summary>
    /// <param name="path">
    /// The path.
    /// </param>
    /// <returns>
    /// The <see cref="IRegistryAccessor"/>.
    /// </returns>
    public IRegistryAccessor CreateLocal(string path)
    {
      // On a 64 bit OS this always uses the 64 bit view, even when the process is 32 bit, so it
      // does not see the redirected WOW6432Node keys that a 32 bit process would read.
      if (Environment.Is64BitOperatingSystem)
      {
        return this.CreateLocal64(path);
      }

      return this.CreateLocal32(path);
    }

    /// <summary>
    /// Create a simplified accessor to a given path in the current user registry hive (local 64 bit machine).
    /// </summary>
    /// <param name="path">
    /// The path.
    /// </param>
    /// <returns>
    /// The <see cref="IRegistryAccessor"/>.
    /// </returns>
    public IRegistryAccessor CreateCurrentUser64(string path)
    {
      return this.Create(RegistryHive.CurrentUser, RegistryView.Registry64, path);
    }

    /// <summary>
    /// Create a simplified accessor to a given path in the current user registry hive (local 32 bit machine).
    /// </summary>
    /// <param name="path">
    /// The path.
    /// </param>
    /// <returns>
    /// The <see cref="IRegistryAccessor"/>.
    /// </returns>
    public IRegistryAccessor CreateCurrentUser32(string path)
    {
      return this.Create(RegistryHive.CurrentUser, RegistryView.Registry32, path);
    }

    /// <summary>
    /// Creates a simplified accessor to a given path in the current user hive. On a 64 bit operating system the 64 bit registry view is used, otherwise the 32 bit view.
    /// </summary>
    /// <param name="path">
    /// The path.
    /// </param>
    /// <returns>
    /// The <see cref="IRegistryAccessor"/>.
    /// </returns>
    public IRegistryAccessor CreateCurrentUser(string path)
    {
      // The same rule applies to the current user hive: on a 64 bit OS the 64 bit view is chosen
      // regardless of process bitness.
      if (Environment.Is64BitOperatingSystem)
      {
        return this.CreateCurrentUser64(path);
      }

      return this.CreateCurrentUser32(path);
    }
  }
}
