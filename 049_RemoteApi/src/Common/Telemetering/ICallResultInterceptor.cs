namespace WindowsClientApi.Common.Telemetering
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// Told of every remote call once it ended: the facade method, its response time (ms), the sizes of its
    /// parameters and the exception it ended with (null when it succeeded).
    /// </summary>
    public interface ICallResultInterceptor
    {
        void Intercept(MethodInfo method, int responseTime, IDictionary<string, int> paramInfo, Exception exception);
    }
}
