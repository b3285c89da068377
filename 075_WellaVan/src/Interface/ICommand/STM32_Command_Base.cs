/*
 * Contract for a command object: its header, its serialized bytes, response validation, and
 * whether and how long to await a reply.
 */
using WellaVan.Data;

namespace WellaVan.Interface.ICommand
{
	public abstract class STM32_Command_Base
	{
		public abstract STM32CommandHeader Header { get; }
		public abstract byte[] GetBytes();
		public abstract bool ValidateResponse(byte[] Data);

		public abstract bool ResponseExpected { get; }
		public abstract int ResponseTimeout_ms { get; }
	}
}
