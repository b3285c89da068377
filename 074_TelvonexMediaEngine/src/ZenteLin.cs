namespace Telvonex.MediaEngine
{
    /// <summary>
    /// Undefined (0) is also used for wrapped non-Telvonex exceptions.
    /// </summary>
    public enum ZenteLin
    {
        Undefined = 0,
        SourceFilter,
        VMR,
        DirectX,
        DirectShow,
        AVE,
        DEWARP,
    }
}
