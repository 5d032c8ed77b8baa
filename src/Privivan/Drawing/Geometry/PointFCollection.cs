using System.Collections.Generic;
using System.Drawing;

namespace Privivan.Drawing.Geometry
{
    /// <summary>
    /// Represents the a collection of PointF.
    /// </summary>
	public class PointFCollection : List<PointF>
	{
        /// <summary>
        /// Initilizes a new instance of PointCollection class.
        /// </summary>
		public PointFCollection()
		{
		}

        /// <summary>
        /// Initilizes a new instance of PointCollection class.
        /// </summary>
        /// <param name="intCapacity"></param>
		public PointFCollection(int intCapacity)
            : base(intCapacity)
		{
		}
	}
}
