using Telvonex.UI.Mvvm;
using System;

namespace Client.Configuration.Devices.ExternalDataManagement.Private
{
    /// <summary>
    /// <see cref="IFilterable"/> wrap of <see cref="ExternalDataSource"/>.
    /// </summary>
    /// <remarks>
    /// The in-memory state of this model is ephemeral.
    /// </remarks>
    public class ExternalDataSourceModel : Notifier, IFilterable
    {
        /// <summary>
        /// Gets or sets the source name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the source id.
        /// </summary>
        public int SourceId { get; set; }

        /// <summary>
        /// Gets or sets the unique global identifier of the data source.
        /// </summary>
        /// <remarks>
        /// The source key is used to identify the source when communicating with <see cref="ExternalDataManagementContext.Plugin"/>s.
        /// </remarks>
        public string SourceKey { get; set; }

        /// <summary>
        /// Gets or sets the source view id.
        /// </summary>
        public int? ViewId { get; set; }

        /// <summary>
        /// Gets or sets the source view name.
        /// </summary>
        public string ViewName { get; set; }

        /// <summary>
        /// Gets or sets the recorder id.
        /// </summary>
        public Guid ServerId { get; set; }

        /// <summary>
        /// Gets or sets the recorder name.
        /// </summary>
        public string ServerName { get; set; }


        /// <summary>
        /// Gets or sets a value indicating whether the recorder is online.
        /// </summary>
        public bool IsServerConnected
        {
            // Only this property raises change notification; the other properties are plain
            // auto-properties, so later changes to them do not refresh the bindings.
            get { return Get<bool>(nameof(IsServerConnected)); }
            set { Set(value, nameof(IsServerConnected)); }
        }


        #region IFilterable members

        /// <summary>
        /// Only these text fields take part in filtering; the ids and ServerId cannot be matched.
        /// </summary>
        public object[] GetFilterableObjects()
        {
            return new object[]
            {
                Name,
                SourceKey,
                ViewName,
                ServerName
            };
        }

        #endregion
    }
}
