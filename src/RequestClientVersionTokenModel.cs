/*
 * Holds what is known about a requesting client: its user agent, browser family, crawler and proxy
 * flags, IP address and protocol.
 */
using System;
using QuaraNo.Cms.Common;
using QuaraNo.Common;
using System.Net;

namespace QuaraNo.Cms
{
    public class RequestClientVersionTokenModel
    {
        public UInt32 Id { get; set; }
        public String UserAgent { get; set; }
        public BrowserFamily Browser { get; set; }
        public Boolean Crawler { get; set; }
        public Int32 Version { get; set; }
        public IPAddress IP { get; set; }
        public Boolean Proxy { get; set; }
        /// <summary>
        /// Stays HttpProtocols.None until a protocol is assigned.
        /// </summary>
        public HttpProtocols Protocol { get; set; } = HttpProtocols.None;
    }

}
