using System.Collections.Generic;
using System.Collections.Specialized;
using System.Threading;
using System.Threading.Tasks;

namespace Telvonex.Vapix.Param
{
    /// <summary>
    /// Reads device parameters by name (param.cgi action=list).
    /// </summary>
    public interface IParamClient
    {
        Task<NameValueCollection> GetParametersAsync(VapixDevice device, UserGroup userGroup, IList<string> parameterNames, CancellationToken ct);
    }
}
