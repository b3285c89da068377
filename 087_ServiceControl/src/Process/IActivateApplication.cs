namespace ServiceControl.Process
{
    /// <summary>
    /// The running application, brought forward when a second copy starts (the single-instance listener calls it).
    /// </summary>
    public interface IActivateApplication
    {
        void Activate();
    }
}
