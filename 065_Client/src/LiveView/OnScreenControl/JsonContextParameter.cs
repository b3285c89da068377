/*
 * Declares an empty ParameterBase subclass; every member it has comes from ParameterBase.
 */
namespace Client.LiveView.OnScreenControl
{
    using Newtonsoft.Json;

    public class JsonContextParameter : ParameterBase
    {
    }
}
