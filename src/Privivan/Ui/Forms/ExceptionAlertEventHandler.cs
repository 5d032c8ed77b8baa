using System;

namespace Privivan.Ui.Forms
{
	/// <summary>Defines a delegate to handle the exception alert states change event.</summary>
	public delegate void ExceptionAlertEventHandler(Object sender, Exception e);
}
