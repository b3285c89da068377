namespace Client.Views.Data
{
    /// <summary>
    /// What kind of view frame a layout item holds (see ViewTypeConverter); None when it holds none.
    /// </summary>
    public enum ViewType
    {
        None,
        SingleCamera,
        Group,
        Grid,
        Hotspot,
        Map,
        Sequence,
        Device,
        Label,
        Web
    }
}
