namespace Client.Common.UI.Controls.Web
{
	using System;
	using System.Windows;
	using CefSharp;

	/// <summary>
	/// Owner and TabId are settable after creation, so one handler can be re-targeted to another
	/// window or tab.
	/// </summary>
	public interface ICustomRequesthandler : IRequestHandler
	{
		/// <summary>
		/// Parent window.
		/// </summary>
		Window Owner { get; set; }

		/// <summary>
		/// Property used to determine the client side tab id associated with the control.
		/// </summary>
		Guid? TabId { get; set; }
	}
}
