namespace DbConsole;

/// <summary>
/// The program's name as it appears in the log: the assembly name.
/// </summary>
internal static class Application
{
    public static string Name => typeof(Application).Assembly.GetName().Name;
}
