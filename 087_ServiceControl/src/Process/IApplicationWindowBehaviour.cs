namespace ServiceControl.Process
{
    /// <summary>
    /// Lets the already running copy come to the foreground (ApplicationWindowBehaviour).
    /// </summary>
    public interface IApplicationWindowBehaviour
    {
        void AllowSetForegroundWindow();
    }
}
