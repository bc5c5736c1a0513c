// Stand-in for the router's UPnP NAT object (NATUPNPLib, the Windows NAT traversal COM library):
// it keeps the port mappings it is given, as a router would.
using System;
using System.Collections.Generic;

namespace NATUPNPLib
{
    public interface IStaticPortMapping
    {
        int ExternalPort { get; }
        string Protocol { get; }
        int InternalPort { get; }
        string InternalClient { get; }
        bool Enabled { get; }
        string Description { get; }
    }

    public interface IStaticPortMappingCollection
    {
        IStaticPortMapping Add(int lExternalPort, string bstrProtocol, int lInternalPort, string bstrInternalClient, bool bEnabled, string bstrDescription);
        void Remove(int lExternalPort, string bstrProtocol);
    }

    public class UPnPNAT
    {
        /// <summary>
        /// Every UPnPNAT here shares this one in-memory collection, so a mapping added through one
        /// instance is seen through any other, and the property never gives null. The Windows
        /// NATUPNPLib asks the router instead and gives null when no UPnP router answers.
        /// </summary>
        private static readonly StaticPortMappingCollection Router = new StaticPortMappingCollection();

        public IStaticPortMappingCollection StaticPortMappingCollection
        {
            get { return Router; }
        }
    }

    public class StaticPortMappingCollection : IStaticPortMappingCollection
    {
        private readonly Dictionary<string, IStaticPortMapping> _mappings = new Dictionary<string, IStaticPortMapping>();

        public IStaticPortMapping Add(int lExternalPort, string bstrProtocol, int lInternalPort, string bstrInternalClient, bool bEnabled, string bstrDescription)
        {
            Mapping m = new Mapping
            {
                ExternalPort = lExternalPort, Protocol = bstrProtocol, InternalPort = lInternalPort,
                InternalClient = bstrInternalClient, Enabled = bEnabled, Description = bstrDescription
            };
            lock (_mappings)
                _mappings[Key(lExternalPort, bstrProtocol)] = m;
            return m;
        }

        public void Remove(int lExternalPort, string bstrProtocol)
        {
            lock (_mappings)
                if (!_mappings.Remove(Key(lExternalPort, bstrProtocol)))
                    throw new ArgumentException("No such port mapping: " + bstrProtocol + " " + lExternalPort);
        }

        public IStaticPortMapping this[int lExternalPort, string bstrProtocol]
        {
            get
            {
                IStaticPortMapping m;
                lock (_mappings)
                    return _mappings.TryGetValue(Key(lExternalPort, bstrProtocol), out m) ? m : null;
            }
        }

        private static string Key(int externalPort, string protocol)
        {
            return protocol + ":" + externalPort;
        }

        private class Mapping : IStaticPortMapping
        {
            public int ExternalPort { get; set; }
            public string Protocol { get; set; }
            public int InternalPort { get; set; }
            public string InternalClient { get; set; }
            public bool Enabled { get; set; }
            public string Description { get; set; }
        }
    }
}
