/*
 * Generic response wrapper that carries a list of Result outcomes alongside data of any type, both
 * fixed in the constructor.
 */
using System.Collections.Immutable;

namespace Telvonex.Vehicle.Data.Common.Model;

public class ResponseModel<TResponseData>
{
    public ResponseModel(
        IImmutableList<Result> results,
        TResponseData responseData
    )
    {
        Results = results;
        ResponseData = responseData;
    }

    public IImmutableList<Result> Results { get; }
    public TResponseData ResponseData { get; }
}
