namespace WellaVan
{
	public delegate void OnConnectionLostEventHandler(object sender);
	public delegate void OnDataReceivedEventHandler(object sender, DataEventArgs e);
	public delegate void OnDataSendEventHandler(object sender, DataEventArgs e);

	/// <summary>
	/// A enum describing known defices targets.<br />
	/// At this point only usage for `ATMEL_ATMega` and `STM32` is implemented.
	/// </summary>
	public enum eWELVONIX_USB_Device_TargetHardware
	{
		/// <summary>
		/// Unknown comes first, so a default value means unknown.
		/// </summary>
		Unknown,
		ATMEL_ATMega,
		STM32
	}

	/// <summary>
	/// A enum that defines known device pipe enpoints for TR D11 / F455 control.
	/// </summary>
	public enum eWELVONIX_USB_Device_TargetInterface
	{
		/// <summary>
		/// IF_Unknown comes first, so a default value means unknown.
		/// </summary>
		IF_Unknown,
		IF_GameControl,
		IF_Command,
		IF_IO_Control,
		IF_Generic_Report,
		IF_LED_Control,
		IF_ButtonControl,
		IF_LED_Status
	}
}
