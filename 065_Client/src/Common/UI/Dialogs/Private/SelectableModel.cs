namespace Client.Common.UI.Dialogs.Private;

using System;

using Telvonex.UI.Mvvm;

using Client.Common.Cameras.Data;

/// <summary>
/// Wraps an item with an IsChecked property.
/// </summary>
public class SelectableModel<T> : Notifier, IFilterable
{
    /// <summary>
    /// Gets or sets the item.
    /// </summary>
    public T Item
    {
        get => Get<T>();
        set => Set(value);
    }

    /// <summary>
    /// Gets or sets check of the item.
    /// </summary>
    public bool IsChecked
    {
        get => Get<bool>();
        set => Set(value);
    }

    #region IFilterable Members

    /// <summary>
    /// Gets the filterable properties on the instance.
    /// </summary>
    /// <returns>Returns all objects to be filtered.</returns>
    public object[] GetFilterableObjects()
    {
        // A null Item, or one that is not IFilterable, yields an empty array, so text filters
        // built on this have nothing to match.
        return Item is not IFilterable filterable ? Array.Empty<object>() : filterable.GetFilterableObjects();
    }

    #endregion IFilterable Members
}
