/*
 * Checks value equality of device setup classes. Instances built from the same class GUID compare
 * equal through ==, Equals and GetHashCode, a different GUID or an object of another type does
 * not, and an empty GUID is refused at construction. Each instance is disposable, so every one is
 * created in a using block.
 */
using System;
using Privivan.Io;
using Xunit;

namespace ImagePrint.Tests
{
    public class DeviceClassTests
    {
        /// <summary>
        /// A fixed, non-empty GUID shared by the two instances that must compare equal.
        /// </summary>
        private static readonly Guid s_guidImage = new Guid("6bdd1fc6-810f-11d0-bec7-08002be2092f");

        [Fact]
        public void DeviceClassesAreEqualByTheirClassGuid()
        {
            using (var objFirst = new DeviceSetupClass(s_guidImage))
            using (var objSecond = new DeviceSetupClass(s_guidImage))
            using (var objOther = new DeviceSetupClass(Guid.NewGuid()))
            {
                Assert.True(objFirst == objSecond);
                Assert.True(objFirst.Equals(objSecond));
                Assert.Equal(objFirst.GetHashCode(), objSecond.GetHashCode());
                Assert.True(objFirst != objOther);
                Assert.False(objFirst.Equals("not a device class"));
            }
        }

        [Fact]
        public void DeviceClassNeedsARealClassGuid()
        {
            // The empty GUID is refused with ArgumentNullException rather than a plain
            // ArgumentException.
            Assert.Throws<ArgumentNullException>(() => new DeviceSetupClass(Guid.Empty));
        }
    }
}
