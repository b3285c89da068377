namespace WindowsClientApi.Common.Telemetering
{
    /// <summary>
    /// What telemetry records of an exception a facade call ended with: its type, message and the chain of inner
    /// exception types.
    /// </summary>
    public class FacadeExceptionInformation
    {
        public string ExceptionType { get; set; }

        public string Message { get; set; }

        public string[] InnerExceptionTypes { get; set; }
    }
}
