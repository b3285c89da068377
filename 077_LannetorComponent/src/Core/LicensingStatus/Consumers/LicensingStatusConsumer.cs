/*
 * Handles license status messages from the MassTransit bus. When the reported status counts as
 * unlicensed, it raises an alarm log entry; licensed statuses cause no action.
 */
using System.Threading.Tasks;
using Lannetor.Component.Core.AcsLogging.AlarmLogging.Services;
using Lannetor.Component.Core.LicensingStatus.Messages;
using Lannetor.Component.Core.Shared.Utils;
using MassTransit;

namespace Lannetor.Component.Core.LicensingStatus.Consumers;

public class LicensingStatusConsumer : IConsumer<LicenseStatusMessage>
{
	private readonly IAlarmLoggingService alarmLoggingService;

	public LicensingStatusConsumer(IAlarmLoggingService alarmLoggingService)
	{
		this.alarmLoggingService = alarmLoggingService;
	}

	public async Task Consume(ConsumeContext<LicenseStatusMessage> context)
	{
		// Only the current status is checked and LicenseStatusBefore is ignored, so every
		// unlicensed message raises an alarm, repeats included.
		if (!LicensingUtils.IsLicensed(context.Message.LicenseStatus))
		{
			await alarmLoggingService.SendAlarmLogAsync("TheTELVONEXAudioManagerProServerIsUnlicensed", null, null, context.CancellationToken);
		}
	}
}
