#region

using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

#endregion

namespace Client.Recording.WorkspaceRecordings.Export
{
    /// <summary>
    /// The event arguments are built once and are read-only afterwards.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1402:FileMayOnlyContainASingleClass", Justification = "Class strongly coupled with AsfBatchExport.")]
    public class BatchExportCompletedEventArgs : EventArgs
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="BatchExportCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="allExported">if set to <c>true</c> all exports succeeded.</param>
        /// <param name="hasError">if set to <c>true</c> all or some exports failed with an error other then authentication failed.
        /// Used to show error popup to the user.
        /// </param>
        /// <param name="conversionResultDigitalSignature">Dictionary of export succeeded status for individual file. Used when adding digital signature.</param>
        /// <param name="intervals">Requested time intervals converted to export intervals. Used to show user feedback.
        /// </param>
        public BatchExportCompletedEventArgs(bool allExported, bool hasError, Dictionary<AsfExportRequest, bool> conversionResultDigitalSignature, Collection<ExportInterval> intervals = null)
        {
            Intervals = intervals;
            AllExported = allExported;
            HasError = hasError;
            ConversionResultDigitalSignature = conversionResultDigitalSignature;
        }

        /// <summary>
        /// Holds one entry per request with its success flag, and is used when adding digital
        /// signatures.
        /// </summary>
        public Dictionary<AsfExportRequest, bool> ConversionResultDigitalSignature { get; private set; }

        public bool AllExported { get; private set; }

        public bool HasError { get; private set; }

        public Collection<ExportInterval> Intervals { get; private set; }
    }
}
