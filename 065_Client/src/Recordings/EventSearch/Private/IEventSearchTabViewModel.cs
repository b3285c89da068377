namespace Client.Recordings.EventSearch.Private
{
    /// <summary>
    /// What callers use of <see cref="EventSearchTabViewModel"/>.
    /// </summary>
    internal interface IEventSearchTabViewModel
    {
        string Name { get; }

        IEventSearchSideBarViewModel EventSearchSideBarViewModel { get; }
    }
}
