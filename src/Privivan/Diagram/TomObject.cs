/*
 * Common abstract base of the text object model, deriving from UIElement.
 */
using Privivan.Ui;

namespace Privivan.Diagram
{
	public abstract class TomObject : UIElement
	{
		protected TomObject()
		{
		}
	}
}
