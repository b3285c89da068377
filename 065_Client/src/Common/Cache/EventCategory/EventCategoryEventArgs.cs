/*
 * Carries no data; it only signals that the cached event categories changed.
 */
using System;

namespace Client.Common.Cache.EventCategory;

public class EventCategoryEventArgs : EventArgs
{
}
