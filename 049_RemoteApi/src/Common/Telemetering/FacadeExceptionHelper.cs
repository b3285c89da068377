namespace WindowsClientApi.Common.Telemetering
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Describes the exception a facade call ended with, for telemetry.
    /// </summary>
    public static class FacadeExceptionHelper
    {
        public static FacadeExceptionInformation CreateFacadeExceptionInformation(Exception exception)
        {
            var innerExceptionTypes = new List<string>();
            for (var inner = exception.InnerException; inner != null; inner = inner.InnerException)
            {
                innerExceptionTypes.Add(inner.GetType().FullName);
            }

            return new FacadeExceptionInformation
            {
                ExceptionType = exception.GetType().FullName,
                Message = exception.Message,
                InnerExceptionTypes = innerExceptionTypes.ToArray()
            };
        }
    }
}
