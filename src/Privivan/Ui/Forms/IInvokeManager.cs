using System.ComponentModel;

namespace Privivan.Ui.Forms
{
	/// <summary>
	/// Marshals calls onto the thread of the control that owns the manager; handed out wherever an
	/// <see cref="ISynchronizeInvoke"/> is expected (timers, invoke helpers).
	/// </summary>
	public interface IInvokeManager : ISynchronizeInvoke
	{
	}
}
