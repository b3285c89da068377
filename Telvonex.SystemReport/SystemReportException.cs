namespace Telvonex.SystemReport
{
    using System;

    /// <summary>
    /// The report could not be made; the report program tells the user.
    /// </summary>
    public class SystemReportException : Exception
    {
        public SystemReportException(string message, Exception innerException)
            : base(message, innerException)
        {
        }
    }
}
