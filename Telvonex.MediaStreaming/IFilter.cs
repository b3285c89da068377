namespace Telvonex.MediaStreaming
{
    /// <summary>
    /// A link of a filter chain that can describe itself and the links after it. Filters that have a
    /// public GetFilterInfo() are described through <see cref="FilterInfoExtensions"/> as well.
    /// </summary>
    public interface IFilter
    {
        FilterInfo GetFilterInfo();
    }
}
