/*
 * Connection point manager that fills its collection on demand, one set of direction flags at a
 * time, through the abstract PopulateConnectionPoints.
 */
using System.Collections.Generic;

namespace Privivan.Diagram.Shapes.Design
{
	public abstract class LoadableConnectionPointManager : ConnectionPointManager
	{
		#region Fields

		/// <summary>
		/// Direction bits whose points have already been populated.
		/// </summary>
		private EConnectionPointDirection m_intLoadedConnectionPoints;

		#endregion
		#region Constructors

		public LoadableConnectionPointManager(IShapeDesigner objDesigner)
			: base(objDesigner)
		{
		}

		#endregion
		#region Methods

		public sealed override IEnumerable<IConnectionPoint> GetConnectionPoints(EConnectionPointDirection intDirection, EConnectonPointMode intMode)
		{
			// Only the missing bits are populated: a request for 0b11 with 0b01 loaded passes
			// 0b10. Only the flags the subclass reports back are marked as loaded, so unreported
			// bits are retried on the next call.
			if ((m_intLoadedConnectionPoints & intDirection) != intDirection)
			{
				EConnectionPointDirection intDirectionToPopulate = (EConnectionPointDirection)((byte)intDirection & (byte)~(byte)m_intLoadedConnectionPoints);
				EConnectionPointDirection intPopulatedLoadingFlags = this.PopulateConnectionPoints(this.ConnectionPoints, intDirectionToPopulate);
				m_intLoadedConnectionPoints |= intPopulatedLoadingFlags;
			}

			return this.ConnectionPoints.Filter(intDirection);
		}

		protected abstract EConnectionPointDirection PopulateConnectionPoints(ConnectionPointCollection objConnectionPoints, EConnectionPointDirection intDirection);

		#endregion
	}
}
