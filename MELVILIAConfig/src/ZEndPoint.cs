using System;

namespace MELVILIA.Config
{
    /// <summary>
    /// Host and port of a service; serializable so a dispatcher can hand it to a client.
    /// </summary>
    [Serializable]
    public class ZEndPoint
    {
        public ZEndPoint(string host, int port)
        {
            Host = host;
            PortCV = port;
        }

        public string Host { get; private set; }

        public int PortCV { get; private set; }
    }
}
