/*
 * Segment collection that is filled only at construction; the list constructor copies each segment
 * in order through the base InsertCore.
 */
using System.Collections.Generic;

namespace Privivan.Drawing
{
    public sealed class ReadOnlySegment2DCollection : Segment2DCollection
    {
        public ReadOnlySegment2DCollection()
        {
        }

        public ReadOnlySegment2DCollection(IList<Segment2D> objSegments)
        {
            for (int ntIndex = 0; ntIndex < objSegments.Count; ntIndex++)
            {
                Segment2D objSegment = objSegments[ntIndex];

                base.InsertCore(ntIndex, objSegment);
            }
        }
    }
}
