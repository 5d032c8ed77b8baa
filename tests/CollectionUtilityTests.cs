/*
 * Checks that AdjustIndex clamps an index into 0..Count-1: with three items, 7 becomes 2, -4
 * becomes 0, and 1 is kept.
 */
using System.Collections.Generic;
using Privivan.Collections;
using Xunit;

namespace ImagePrint.Tests
{
    public class CollectionUtilityTests
    {
        [Fact]
        public void AdjustIndexClampsIntoTheCollection()
        {
            var objList = new List<int> { 1, 2, 3 };

            Assert.Equal(2, objList.AdjustIndex(7));
            Assert.Equal(0, objList.AdjustIndex(-4));
            Assert.Equal(1, objList.AdjustIndex(1));
        }
    }
}
