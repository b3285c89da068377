/*
 * An immutable wrapper, set once in the constructor, that pairs response data of any type with an
 * offline flag.
 */
namespace Telvonex.Vehicle.Data.Communication.Model;

public class ApiEnvelopeModel<TResponseData>
{
    public ApiEnvelopeModel(TResponseData responseData, bool isApiOffline)
    {
        IsApiOffline = isApiOffline;
        ResponseData = responseData;
    }

    public bool IsApiOffline { get; }

    public TResponseData ResponseData { get; }
}
