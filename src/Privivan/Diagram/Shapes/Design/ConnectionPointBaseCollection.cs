/*
 * Base list for connection points; its sealed overrides make DisposeItems true and AllowNull false
 * for every derived collection.
 */
using Privivan.Collections;

namespace Privivan.Diagram.Shapes.Design
{
	public abstract class ConnectionPointBaseCollection<T> : ListBase<T>
		where T : IConnectionPoint
	{
		#region Constructors

		protected ConnectionPointBaseCollection()
		{
		}

		#endregion
		#region Properties

		protected sealed override bool DisposeItems
		{
			get { return true; }
		}

		protected sealed override bool AllowNull
		{
			get { return false; }
		}

		#endregion
	}
}
