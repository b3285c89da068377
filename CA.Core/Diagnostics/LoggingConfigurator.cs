namespace CA.Core.Diagnostics
{
    /// <summary>Start-up of logging for console programs.</summary>
    public static class LoggingConfigurator
    {
        /// <summary>Exceptions nobody catches (thread and task) are written to the log with their details.</summary>
        public static void SetupExceptionDecoratorFunc()
        {
            ExceptionHandler.ActivateExceptionListeners();
        }
    }
}
