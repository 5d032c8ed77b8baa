/*
 * A list of LoadShapeState entries, each wrapping a shape and optional custom data, with Add
 * overloads that build the entry from those parts.
 */
using System.Collections.Generic;
using Privivan.Diagram.Shapes;

namespace Privivan.Diagram
{
    public class LoadShapeStateCollection : List<LoadShapeState>
    {
        #region ------------------ Public Constructor ------------------

        public LoadShapeStateCollection() { }
        public LoadShapeStateCollection(int intCapacity) : base(intCapacity) { }

        #endregion

        #region ------------------ Public Members ------------------

        public void Add(IShape objShape, object objCustomData) { base.Add(new LoadShapeState(objShape, objCustomData)); }

        /// <summary>
        /// Passes null as the custom data to the two-argument Add.
        /// </summary>
        public void Add(IShape objShape) { this.Add(objShape, null); }
        #endregion
    }
}
