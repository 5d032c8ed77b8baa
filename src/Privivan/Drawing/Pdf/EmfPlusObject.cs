using System;

namespace Privivan.Drawing.Pdf
{
	/// <summary>
	/// Encapsulates a EMF+ Object.
	/// </summary>
	public abstract class EmfPlusObject : DisposableObject
	{
		/// <summary>
		/// Initializes a new <see cref="EmfPlusObject"/> class.
		/// </summary>
		protected EmfPlusObject()
		{
		}
	}
}
