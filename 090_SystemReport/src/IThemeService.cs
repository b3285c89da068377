/*
 * Contract for setting up the application theme at startup.
 */
namespace SystemReport;

public interface IThemeService
{
    void InitTheme(string theme, string applicationAssemblyName);
}
