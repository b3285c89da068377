// Stand-in for Prism 2's Microsoft.Practices.Composite.Presentation.Events.ThreadOption.
namespace Microsoft.Practices.Composite.Presentation.Events
{
    public enum ThreadOption
    {
        PublisherThread,
        UIThread,
        BackgroundThread
    }
}
