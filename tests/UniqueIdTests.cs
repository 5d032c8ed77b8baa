/*
 * Checks the id counter of UniqueIdService: it starts at 1, registering an id makes later new ids
 * skip past it, and registering a taken id for another object or the invalid id throws. A reset
 * clears the registrations and restarts the counter at 1.
 */
using System;
using Belribex.ImagePrint.Client.Data;
using Xunit;

namespace ImagePrint.Tests
{
    public class UniqueIdTests
    {
        [Fact]
        public void UniqueIdsSkipTheIdsReadFromAFile()
        {
            using (UniqueIdService objService = new UniqueIdService())
            {
                object objFirst = new object();
                object objSecond = new object();

                Assert.Equal(1, objService.CreateUniqueId());

                objService.RegisterUniqueId(5, objFirst);
                // Registering the same id again for the same object is accepted.
                objService.RegisterUniqueId(5, objFirst);
                Assert.True(objService.IsRegisteredUniqueId(5));
                // After id 5 is registered, the next created id is 6.
                Assert.Equal(6, objService.CreateUniqueId());
                Assert.Throws<ApplicationException>(() => objService.RegisterUniqueId(5, objSecond));
                Assert.Throws<ArgumentOutOfRangeException>(() => objService.RegisterUniqueId(BritetecObjectWithId.InvalidId, objSecond));

                objService.ResetUniqueId();

                Assert.False(objService.IsRegisteredUniqueId(5));
                Assert.Equal(1, objService.CreateUniqueId());
            }
        }
    }
}
