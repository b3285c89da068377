using System.Collections.Generic;
using JetBrains.Annotations;
using LogTranslation.Private;
using WindowsClientApi.Common.AlarmHandling;
using LogValue = LogTranslation.Private.LogValue;

namespace LogTranslation
{
    public partial class AlarmTranslator
    {
        private static IReadOnlyDictionary<AlarmType, LogValue> InitializeDescriptions([NotNull] IEnumerable<ILogKeyTranslator> logKeyTranslator)
        {
            return AlarmTypeDescriptionsFactory.Create(logKeyTranslator);
        }
    }
}
