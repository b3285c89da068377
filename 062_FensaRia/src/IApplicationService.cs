/*
 * Contract App uses: Start at startup with the arguments, Stop on exit.
 */
namespace FensaRia
{
	using System.Collections.Generic;

	public interface IApplicationService
	{
		void Start(IEnumerable<string> applicationArguments);

		void Stop();
	}
}
