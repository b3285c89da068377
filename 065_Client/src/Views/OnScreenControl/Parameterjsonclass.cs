namespace Client.Views.OnScreenControl
{
    /// <summary>
    /// A simple key-only paramenter. It will be send as request.Add("key")
    /// </summary>
    public class JsonKeyOnlyParameter : ParameterBase
    {
    }

    /// <summary>
    /// A simple fixed variable parameter. It will be send as request.Add("type", "fan")
    /// </summary>
    public class JsonFixedParameter : ParameterBase
    {
    }

    /// <summary>
    /// A "endpointselect" parameter, aka a context parameter in the nonjson definition. It will be send as request.Add("streaming[1].video[0].encoder", "h265")
    /// </summary>
    public class JsonContextParameter : ParameterBase
    {

    }

    /// <summary>
    /// A boolean parameter that will be sent based on the ToggleState value (eg on/off) from the selected value
    /// </summary>
    public class JsonToggleStateParameter : ParameterBase
    {

    }

    /// <summary>
    /// A coordinate parameter. Like the other Json parameter kinds here, it adds no members of its
    /// own, so its key, value and format come from ParameterBase.
    /// </summary>
    public class JsonCoordinateParameter : ParameterBase
    {

    }
}
