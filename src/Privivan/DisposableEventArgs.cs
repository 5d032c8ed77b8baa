/*
 * Event-argument base carrying the Disposing event and dispose-once tracking from
 * DisposableObject.
 */
namespace Privivan
{
	public abstract class DisposableEventArgs : DisposableObject
	{
		protected DisposableEventArgs()
		{
		}
	}
}
