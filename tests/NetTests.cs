/*
 * Checks that the SIP helper adds its prefix only when it is absent, and that the unused-port
 * search skips a port held by a live listener.
 */
using System.Net;
using System.Net.Sockets;
using Privivan.Net;
using Xunit;

namespace ImagePrint.Tests
{
    public class NetTests
    {
        [Fact]
        public void SipAddressGetsItsPrefixOnce()
        {
            Assert.Equal("sip:bob@example.org", SipUtility.FormatSip("bob@example.org"));
            Assert.Equal("sip:bob@example.org", SipUtility.FormatSip("sip:bob@example.org"));
            // The prefix is matched case-sensitively.
            Assert.Equal("sip:SIP:bob", SipUtility.FormatSip("SIP:bob"));
        }

        [Fact]
        public void UnusedPortSkipsPortsThatAreListenedOn()
        {
            // Port 0 lets the system pick a free port, which the listener holds until the finally
            // block stops it.
            var objListener = new TcpListener(IPAddress.Loopback, 0);
            objListener.Start();
            try
            {
                int intUsedPort = ((IPEndPoint)objListener.LocalEndpoint).Port;

                Assert.True(TcpUtility.TryGetUnusedPort(intUsedPort, out int intFreePort));
                Assert.True(intFreePort > intUsedPort);
                // Starting at the last port, 65535, the search finds nothing and sets the out
                // value to 0.
                Assert.False(TcpUtility.TryGetUnusedPort(65535, out intFreePort));
                Assert.Equal(0, intFreePort);
            }
            finally
            {
                objListener.Stop();
            }
        }
    }
}
