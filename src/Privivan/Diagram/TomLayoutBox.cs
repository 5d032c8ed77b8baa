/*
 * Abstract layout-object subtype that adds no members of its own.
 */
using Privivan.Drawing.Geometry;

namespace Privivan.Diagram
{
    public abstract class TomLayoutBox : TomLayoutObject
    {
        protected TomLayoutBox()
        {
        }
    }
}
