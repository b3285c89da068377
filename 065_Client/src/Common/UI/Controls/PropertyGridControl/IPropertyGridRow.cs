/*
 * Describes one row of a property grid: its name, display name, type and value, plus flags for the
 * optional, read-only, enabled and error states.
 */
namespace Client.Common.UI.Controls.PropertyGridControl
{
    using System;
    using System.ComponentModel;
    using JetBrains.Annotations;

    public interface IPropertyGridRow
    {
        string DisplayName { get; }
        
        /// <summary>
        /// Value is annotated as possibly null, so every reader must handle a null value.
        /// </summary>
        [CanBeNull]
        object Value { get; set; }
        
        string Name { get; }

        bool IsOptional { get; }

        bool IsReadOnly { get; }

        Type PropertyType { get; }

        bool IsEnabled { get; set; }

        bool HasErrors { get; set; }
    }
}
