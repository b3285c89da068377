/*
 * Event arguments that carry no data beyond the EventArgs base.
 */
namespace Client.Common.Cache.ExternalData
{
    public class ExternalDataSourcesEventArgs : EventArgs
    {
        public ExternalDataSourcesEventArgs()
        { }
    };
}
