using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;
using Telvonex.Core.DependencyInjection;
using Telvonex.Vapix.Cgi;

namespace Telvonex.Vapix.Param
{
    /// <summary>
    /// Lists parameters through the param.cgi of the user group's path and parses the
    /// "root.Name=Value" lines into a collection keyed by the name without "root.".
    /// </summary>
    [SingleInstance]
    public class ParamClient : IParamClient
    {
        private const string RootPrefix = "root.";
        private readonly ICgiClient cgiClient;

        public ParamClient(ICgiClient cgiClient)
        {
            this.cgiClient = cgiClient;
        }

        public async Task<NameValueCollection> GetParametersAsync(VapixDevice device, UserGroup userGroup, IList<string> parameterNames, CancellationToken ct)
        {
            var cgiParameters = new NameValueCollection
            {
                { "action", "list" },
                { "group", string.Join(",", parameterNames) },
            };
            var response = await cgiClient.GetStringAsync(device, ParamCgiPath(userGroup), cgiParameters, ct).ConfigureAwait(false);
            if (response.StartsWith("# Error", StringComparison.Ordinal))
            {
                throw new VapixException($"{device}: {response.Trim()}");
            }

            var result = new NameValueCollection();
            foreach (var line in response.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var separator = line.IndexOf('=');
                if (separator <= 0)
                {
                    continue;
                }

                var name = line.Substring(0, separator);
                if (name.StartsWith(RootPrefix, StringComparison.Ordinal))
                {
                    name = name.Substring(RootPrefix.Length);
                }

                result[name] = line.Substring(separator + 1);
            }

            return result;
        }

        private static string ParamCgiPath(UserGroup userGroup)
        {
            switch (userGroup)
            {
                case UserGroup.Admin:
                    return "telvonex-cgi/admin/param.cgi";
                case UserGroup.Operator:
                    return "telvonex-cgi/operator/param.cgi";
                default:
                    return "telvonex-cgi/view/param.cgi";
            }
        }
    }
}
