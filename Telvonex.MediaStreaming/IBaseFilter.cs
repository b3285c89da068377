namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A source link of a chain that is started before it is read.
    /// </summary>
    public interface IBaseFilter
    {
        void Start();
    }
}
