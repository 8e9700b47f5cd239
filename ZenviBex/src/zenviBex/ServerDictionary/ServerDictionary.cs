/*
 * Plain data classes that describe open channels and connections, with lower-case property names
 * used as data keys. Channel.Update copies another channel's values and links its connections to
 * existing Connection objects from a supplied list, matched by peer. Because those objects are
 * shared, Connection.Update changes them in place, and every channel that holds them sees the new
 * values. Connection also offers display helpers: version strings, a parsed time, a cached host
 * name and readable byte counts.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;

namespace zenviBex.ServerDictionary
{
    public class Channel
    {
        public string name { get; set; }
        public string @class { get; set; }
        public string label { get; set; }
        public string conntype { get; set; }
        public int sn { get; set; }
        public int port { get; set; }
        public int ch { get; set; }
        public int ishubport { get; set; }
        public int network { get; set; }
        public int netconncnt { get; set; }
        public List<Connection> conn { get; set; }

        /// <summary>
        /// Replaces this channel's values with those of c. connections must be non-null whenever
        /// c.conn has entries, because Where throws on a null source.
        /// </summary>
        public void Update(Channel c, List<Connection> connections)
        {
            name = c.name;
            @class = c.@class;
            label = c.label;
            conntype = c.conntype;
            sn = c.sn;
            port = c.port;
            ch = c.ch;
            ishubport = c.ishubport;
            network = c.network;
            netconncnt = c.netconncnt;
            // A fresh list drops earlier entries, so a null c.conn leaves the channel with no
            // connections.
            this.conn = new List<Connection>();
            if ( c.conn != null)
            {
                foreach ( Connection conn in c.conn)
                {
                    // When several connections share the same peer string, only the first one is
                    // used. If none matches, the incoming object is kept as it is.
                    Connection matching = connections.Where(cc => cc.peer == conn.peer).FirstOrDefault();
                    if ( matching == null)
                    {
                        this.conn.Add(conn);
                    }
                    else
                    {
                        this.conn.Add(matching);
                    }
                }
            }
        }
    }

    public class OpenChannels
    {
        public int ver { get; set; }
        public int cnt { get; set; }
        public List<Channel> channels { get; set; }
    }

    public class Connection
    {
        public string conntype { get; set; }
        public string proto { get; set; }
        public int pmajor { get; set; }
        public int pminor { get; set; }
        public int ppmajor { get; set; }
        public int ppminor { get; set; }
        public string peer { get; set; }
        public Int64 keepalive { get; set; }
        public UInt64 ioin { get; set; }
        public UInt64 ioout { get; set; }
        public UInt64 ioev { get; set; }
        public string ctime { get; set; }
        public UInt32 openchannels { get; set; }

        /// <summary>
        /// Copies the values onto this object rather than replacing it, so channels that refer to
        /// it keep a valid reference.
        /// </summary>
        public void Update(Connection conn)
        {
            conntype = conn.conntype;
            proto = conn.proto;
            pmajor = conn.pmajor;
            pminor = conn.pminor;
            ppmajor = conn.ppmajor;
            ppminor = conn.ppminor;
            peer = conn.peer;
            keepalive = conn.keepalive;
            ioin = conn.ioin;
            ioout = conn.ioout;
            ioev = conn.ioev;
            ctime = conn.ctime;
            openchannels = conn.openchannels;
        }
        public string pversion
        {
            get
            {
                // For example, pmajor 2 and pminor 10 give "2.10".
                return pmajor.ToString() + "." + pminor.ToString();
            }
        }
        public string ppversion
        {
            get
            {
                return ppmajor.ToString() + "." + ppminor.ToString();
            }
        }
        public DateTime conntime
        {
            get
            {
                // Parsed again on every read. It throws if ctime is null or can't be parsed.
                return DateTime.Parse(ctime);
            }
        }
        /// <summary>
        /// Stays null until hostname is first read. After that the resolved name is reused.
        /// </summary>
        string _hostname = null;
        public string hostname
        {
            get
            {
                if (_hostname == null) { 
                    // peer is treated as "host:port". A value with no colon or several colons is
                    // returned whole. A null peer throws.
                    var parts = peer.Split(':');
                    if (parts.Length != 2)
                    {
                        _hostname = peer;
                        return _hostname;
                    }
                    try
                    {
                        var host = Dns.GetHostEntry(parts[0]);
                        if (host.HostName.Length > 0)
                        {
                            _hostname = host.HostName;
                        }
                        else
                        {
                            _hostname = parts[0];
                        }
                    }
                    catch
                    {
                        _hostname = parts[0];
                    }
                }
                return _hostname;
            }
        }
        public string ioinstr
        {
            get
            {
                string[] Suffix = { "B", "KB", "MB", "GB", "TB" };
                int i;
                UInt64 size = ioin;

                // Divides by 1024 until the value is below 1024 or the unit reaches TB. The
                // integer division drops fractions, so 1536 becomes "1 KB", not "1.5 KB".
                for (i = 0; size >= 1024 && i < Suffix.Length - 1; i++, size /= 1024)
                { }

                return String.Format("{0:0.##} {1}", size, Suffix[i]);
            }
        }
        public string iooutstr
        {
            get
            {
                string[] Suffix = { "B", "KB", "MB", "GB", "TB" };
                int i;
                UInt64 size = ioout;

                // Works like ioinstr, applied to ioout. For example, 5,000,000 bytes gives "4 MB".
                for (i = 0; size >= 1024 && i < Suffix.Length - 1; i++, size /= 1024)
                { }

                return String.Format("{0:0.##} {1}", size, Suffix[i]);
            }
        }
    }

    public class OpenConnections
    {
        public int ver { get; set; }
        public int cnt { get; set; }
        public List<Connection> connections { get; set; }
    }
}
