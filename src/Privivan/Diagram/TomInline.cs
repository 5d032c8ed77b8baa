/*
 * Abstract base for objects held in a paragraph's inline collection.
 */
using Privivan.Ui;

namespace Privivan.Diagram
{
	public abstract class TomInline : TomObject
	{
		protected TomInline()
		{
		}
	}
}
