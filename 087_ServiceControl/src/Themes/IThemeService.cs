namespace ServiceControl
{
    /// <summary>
    /// Light or dark theme of the service control, following the Windows app theme (ThemeService).
    /// </summary>
    public interface IThemeService
    {
        void InitTheme(string applicationAssemblyName);

        bool IsLightThemeUsed();
    }
}
