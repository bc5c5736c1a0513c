/*
 * Asks the router to forward one TCP port to this machine through the Windows UPnP NAT COM
 * objects. Run creates a UPnPNAT manager, finds the local IP address, removes any existing mapping
 * for the port and adds a new one from that external port to the same internal port, logging each
 * step under the UPNP category. The work happens once: Run returns when no local IP address is
 * found, and otherwise breaks out of its loop after the mapping attempt.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using NATUPNPLib;
using System.Runtime.InteropServices;

namespace BraraVia
{
    internal class upnpThread
    {
        bool _ShutDownRequest;
        int _port;
        UPnPNAT NatMgr;
        string sLocalIP;

        public int PortToOpen
        {
            get 
            {
                return _port;
            }
            set
            {
                _port = value;
            }
        }

        /// <summary>
        /// Finds the address of the interface used for outbound traffic. It opens a TCP connection
        /// to port 80 on a first host, then on a fallback host, and reads the socket's local
        /// endpoint. It returns null if neither connection succeeds.
        /// </summary>
        private string GetLocalIP()
        {

            bool bIpDetermined;
            EndPoint ep=null;

            string sIP;

            TcpClient tcpc = new TcpClient();

            try
            {
                tcpc.Connect("www.reachability-check.example", 80);
                ep = tcpc.Client.LocalEndPoint;
                tcpc.Close();
                bIpDetermined = true;
            }
            catch (Exception)
            {
                bIpDetermined = false;
            }

            if (!bIpDetermined)
            {
                try
                {
                    tcpc.Connect("www.reachability-fallback.example", 80);
                    ep = tcpc.Client.LocalEndPoint;
                    tcpc.Close();
                    bIpDetermined = true;
                }
                catch (Exception)
                {
                    bIpDetermined = false;
                }
            }

            if (!bIpDetermined)
            {
                tcpc.Close();
                return null;
            }
            else
            {
                if (ep == null)
                {
                    return null;
                }
                sIP = ep.ToString();
                // The endpoint string has the form address:port, so cutting it at the first colon
                // leaves only the address.
                int i = sIP.IndexOf(":");
                //besides the IP address the client's local endpoint also specifies the port number
                return sIP.Remove(i);
            }
        }

        /// <summary>
        /// Any exception yields false, including the null collection returned when no router
        /// answers, so false does not tell a missing router from a missing mapping.
        /// </summary>
        private bool DeleteMapNat(int port)
        {
            try
            {
                IStaticPortMappingCollection pmc = NatMgr.StaticPortMappingCollection;
                pmc.Remove(port, "TCP");
            }
            catch (Exception)
            {
                return false;
            }
            return true;

        }

        /// <summary>
        /// Maps the external port to the same internal port on this machine. A null mapping
        /// collection means no UPnP router answered; that is logged and the method returns false,
        /// as it does, with the reason logged, when the router refuses the mapping.
        /// </summary>
        private bool ForwardPort(int port)
        {
            if (sLocalIP == null) return false;
            if (NatMgr == null) return false;
            try
            {
                IStaticPortMappingCollection pmc = NatMgr.StaticPortMappingCollection;
                if (pmc != null)
                {
                    // The arguments are the external port, protocol, internal port, internal
                    // client address, enabled flag and description.
                    pmc.Add(port, "TCP", port, sLocalIP, true, "BraraVia (" + sLocalIP + ")");
                }
                else
                {
                    Logger.Append(false, Logger.LogType.UPNP, "Could not find UPNP enabled router.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                Logger.Append(false, Logger.LogType.UPNP, "Could not forward port " + port + ": " + ex.Message);
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Run checks this flag only before its single pass, so a request made after that pass has
        /// started does not interrupt it.
        /// </summary>
        internal void RequestShutDown()
        {
            _ShutDownRequest = true;
        }

        public void Run()
        {
            while (!_ShutDownRequest)
            {

                Logger.Append(true, Logger.LogType.UPNP, "Starting...");
                NatMgr = new UPnPNAT();
                
                Logger.Append(true, Logger.LogType.UPNP, "Created nat mgr...");
                Thread.Sleep(100);

                sLocalIP = GetLocalIP();
                if (sLocalIP == null)
                {
                    Logger.Append(true, Logger.LogType.UPNP, "Could not determine IP");
                    return;
                }
                else
                {
                    Logger.Append(true, Logger.LogType.UPNP, "Local IP: " + sLocalIP);
                    // Clears any mapping for the port still on the router before adding it again;
                    // a failed delete is not treated as an error and only skips the log line.
                    if (DeleteMapNat(_port))
                    {
                        Logger.Append(true, Logger.LogType.UPNP, "Deleted old mapping for port " + _port);
                    }
                    if (ForwardPort(_port))
                    {
                        Logger.Append(true, Logger.LogType.UPNP, "Forwarding Port " + _port + " to ip " + sLocalIP);
                    }
                }
                break;
            }

        }
    }
}
