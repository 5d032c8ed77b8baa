/*
 * Picks the lowest port, at or above a starting number, that no local TCP connection, TCP listener
 * or UDP listener is using. It snapshots the three sets of active endpoints and collects their
 * ports into one lookup set, then scans upward for the first gap.
 */
using System;
using System.Collections.Generic;
using System.Collections.Concurrent;
using System.Net.NetworkInformation;
using System.Net;
using Privivan.Collections;

namespace Privivan.Net;

public static class TcpUtility
{
    public static bool TryGetUnusedPort(int intStartPort, out int intOutFreePort)
    {
        IPGlobalProperties globalProperties = IPGlobalProperties.GetIPGlobalProperties();
        var setPorts = new LookupTable<int>();
        TcpConnectionInformation[] tcpConnectionInfoArray = globalProperties.GetActiveTcpConnections();
        if (tcpConnectionInfoArray is not null)
        {
            for (int i = 0; i < tcpConnectionInfoArray.Length; i++)
            {
                IPEndPoint ep = tcpConnectionInfoArray[i].LocalEndPoint;
                if (ep is not null)
                {
                    int intPort = ep.Port;
                    // Ports below the start can never be returned, so they are left out of the
                    // set.
                    if (intPort >= intStartPort)
                    {
                        setPorts.TryAdd(intPort);
                    }
                }
            }
        }
        IPEndPoint[] ipEndPointArray = globalProperties.GetActiveTcpListeners();
        if (ipEndPointArray is not null)
        {
            for (int i = 0; i < ipEndPointArray.Length; i++)
            {
                IPEndPoint ep = ipEndPointArray[i];
                if (ep is not null)
                {
                    int intPort = ep.Port;
                    if (intPort >= intStartPort)
                    {
                        setPorts.TryAdd(intPort);
                    }
                }
            }
        }
        ipEndPointArray = globalProperties.GetActiveUdpListeners();
        if (ipEndPointArray is not null)
        {
            for (int i = 0; i < ipEndPointArray.Length; i++)
            {
                IPEndPoint ep = ipEndPointArray[i];
                if (ep is not null)
                {
                    int intPort = ep.Port;
                    if (intPort >= intStartPort)
                    {
                        setPorts.TryAdd(intPort);
                    }
                }
            }
        }

        // Scanning runs from intStartPort through 65534. For example, starting at 8080 with 8080
        // and 8081 in use returns true with 8082. If no port is free, or the start is 65535 or
        // above, the out value is 0 and the result is false.
        const int MAX_PORT = 65535;
        for (int i = intStartPort; i < MAX_PORT; i++)
        {
            if (!setPorts.Contains(i))
            {
                intOutFreePort = i;
                return true;
            }
        }
        intOutFreePort = 0;
        return false;
    }
}
