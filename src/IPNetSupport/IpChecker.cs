using System;
using System.Net;
using System.Net.Sockets;

namespace BraraVia.IPNetSupport
{
    /// <summary>
    /// Finds the address this machine uses to reach a host.
    /// </summary>
    public class IpChecker
    {
        /// <summary>
        /// Connects to host:80 and reads the local end point. When the host can't be reached,
        /// this machine's first IPv4 address, else 127.0.0.1.
        /// </summary>
        public string DetermineLocalIP(string host)
        {
            try
            {
                using (TcpClient tcpc = new TcpClient())
                {
                    tcpc.Connect(host, 80);
                    return ((IPEndPoint)tcpc.Client.LocalEndPoint).Address.ToString();
                }
            }
            catch (Exception)
            {
            }

            try
            {
                foreach (IPAddress address in Dns.GetHostEntry(Dns.GetHostName()).AddressList)
                {
                    if (address.AddressFamily == AddressFamily.InterNetwork)
                        return address.ToString();
                }
            }
            catch (Exception)
            {
            }
            return "127.0.0.1";
        }
    }
}
