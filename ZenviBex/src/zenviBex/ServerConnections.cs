/*
 * The Load handler opens the channel's Dictionary only if it is not already open, and starts the
 * timer. FormClosed stops the timer and closes the dictionary only if this form opened it. Each
 * refresh merges the two JSON lists into the connection and channel lists, connections first, then
 * mirrors them into the tree by node name.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Newtonsoft.Json;
using Phidget22;
using zenviBex.ServerDictionary;

namespace zenviBex
{
    /// <summary>
    /// Lists a server's client connections and the channels each has open, from the JSON the
    /// server keeps in its monitoring/control dictionary ("connections" and "channels" keys).
    /// Re-read every second while open; rows are updated in place, keyed by peer and channel.
    /// </summary>
    public class ServerConnections : Form
    {
        private Phidget22.Dictionary dict;
        /// <summary>
        /// True only when this form opened the dictionary, so a dictionary that was already open
        /// stays open after the form closes.
        /// </summary>
        private bool opened = false;
        private List<Connection> connections = new List<Connection>();
        private List<ServerDictionary.Channel> channels = new List<ServerDictionary.Channel>();

        private TreeView connectionsTree;
        private Label statusLbl;
        private Timer refreshTimer;

        public ServerConnections(_Channel ch)
        {
            InitializeComponent();
            dict = (Phidget22.Dictionary)ch.phid;
            Text = "Server Connections: " + ch.serverName;
        }

        private void ServerConnections_Load(object sender, EventArgs e)
        {
            try
            {
                if (!dict.IsOpen)
                {
                    // Waits up to 4000 ms. A PhidgetException lands in the catch below before the
                    // timer starts, so the tree stays empty and only the error shows.
                    dict.Open(4000);
                    opened = true;
                }
                refreshConnections();
                refreshTimer.Start();
            }
            catch (PhidgetException ex)
            {
                statusLbl.Text = "Error opening the server dictionary: " + ex.Message;
            }
        }

        private void ServerConnections_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The timer is stopped before the close, so no further tick reads the dictionary.
            // Errors from Close are swallowed because the form is going away.
            refreshTimer.Stop();
            try
            {
                if (opened)
                    dict.Close();
            }
            catch
            {
            }
        }

        private void refreshTimer_Tick(object sender, EventArgs e)
        {
            refreshConnections();
        }

        /// <summary>
        /// Identity of an open channel. For example, class C on serial 1234, port 2, hub-port flag
        /// 1, channel 0 gives "C/1234/2/1/0". It matches channels between refreshes and names their
        /// tree nodes.
        /// </summary>
        static string channelKey(ServerDictionary.Channel c)
        {
            return c.@class + "/" + c.sn + "/" + c.port + "/" + c.ishubport + "/" + c.ch;
        }

        void refreshConnections()
        {
            try
            {
                // A missing key falls back to "{}", which deserializes to an object with a null
                // list; the ?? below turns that into an empty list.
                OpenConnections oc = JsonConvert.DeserializeObject<OpenConnections>(dict.Get("connections", "{}"));
                OpenChannels och = JsonConvert.DeserializeObject<OpenChannels>(dict.Get("channels", "{}"));
                List<Connection> newConns = oc.connections ?? new List<Connection>();
                List<ServerDictionary.Channel> newChans = och.channels ?? new List<ServerDictionary.Channel>();

                // Connections keep their instance (and its cached hostname) while their peer stays.
                connections.RemoveAll(c => !newConns.Any(n => n.peer == c.peer));
                foreach (Connection n in newConns)
                {
                    Connection c = connections.FirstOrDefault(x => x.peer == n.peer);
                    if (c == null)
                        connections.Add(n);
                    else
                        c.Update(n);
                }
                // Channels are merged after connections because Update is given the already merged
                // connection list, and the tree later finds a connection's channels with
                // ch.conn.Contains.
                channels.RemoveAll(c => !newChans.Any(n => channelKey(n) == channelKey(c)));
                foreach (ServerDictionary.Channel n in newChans)
                {
                    ServerDictionary.Channel c = channels.FirstOrDefault(x => channelKey(x) == channelKey(n));
                    if (c == null)
                    {
                        // A new channel starts empty and takes all its values from Update, whereas
                        // a new connection is kept as deserialized.
                        c = new ServerDictionary.Channel();
                        channels.Add(c);
                    }
                    c.Update(n, connections);
                }

                connectionsTree.BeginUpdate();
                // The nodes are copied with ToList first, because removing from the collection
                // being enumerated would throw.
                foreach (TreeNode node in connectionsTree.Nodes.Cast<TreeNode>().ToList())
                    if (!connections.Any(c => c.peer == node.Name))
                        node.Remove();
                foreach (Connection c in connections)
                {
                    // Nodes[key] finds a node by the Name that Add(key, text) gave it, so an
                    // existing peer keeps its node and its expanded state.
                    TreeNode node = connectionsTree.Nodes[c.peer] ?? connectionsTree.Nodes.Add(c.peer, "");
                    node.Text = c.hostname + " (" + c.peer + ")  " + c.conntype + " " + c.proto + " " + c.pversion
                        + "  in: " + c.ioinstr + "  out: " + c.iooutstr + "  since " + c.ctime + "  open channels: " + c.openchannels;
                    List<ServerDictionary.Channel> open = channels.Where(ch => ch.conn.Contains(c)).ToList();
                    foreach (TreeNode chNode in node.Nodes.Cast<TreeNode>().ToList())
                        if (!open.Any(ch => channelKey(ch) == chNode.Name))
                            chNode.Remove();
                    foreach (ServerDictionary.Channel ch in open)
                    {
                        TreeNode chNode = node.Nodes[channelKey(ch)] ?? node.Nodes.Add(channelKey(ch), "");
                        // ishubport chooses between "hub port 3" and "port 3". The label part
                        // appears only when the label is non-empty.
                        chNode.Text = ch.name + " (" + ch.@class + ")  S/N " + ch.sn + (ch.ishubport != 0 ? "  hub port " : "  port ") + ch.port
                            + "  channel " + ch.ch + (String.IsNullOrEmpty(ch.label) ? "" : "  label: " + ch.label);
                    }
                }
                connectionsTree.EndUpdate();
                statusLbl.Text = connections.Count + " connection(s), " + channels.Count + " open channel(s)";
            }
            catch (Exception ex)
            {
                // Any failure, such as malformed JSON, only shows here; the timer keeps running,
                // so the next tick tries again.
                statusLbl.Text = "Error reading the server dictionary: " + ex.Message;
            }
        }

        private void InitializeComponent()
        {
            this.connectionsTree = new TreeView();
            this.statusLbl = new Label();
            this.refreshTimer = new Timer();
            this.SuspendLayout();
            // 
            // connectionsTree
            // 
            this.connectionsTree.Dock = DockStyle.Fill;
            this.connectionsTree.Name = "connectionsTree";
            this.connectionsTree.TabIndex = 0;
            // 
            // statusLbl
            // 
            this.statusLbl.Dock = DockStyle.Bottom;
            this.statusLbl.Name = "statusLbl";
            this.statusLbl.Size = new Size(600, 20);
            // 
            // refreshTimer
            // 
            this.refreshTimer.Interval = 1000;
            this.refreshTimer.Tick += new EventHandler(this.refreshTimer_Tick);
            // 
            // ServerConnections
            // 
            this.AutoScaleDimensions = new SizeF(96F, 96F);
            this.AutoScaleMode = AutoScaleMode.Dpi;
            this.ClientSize = new Size(600, 300);
            this.Controls.Add(this.connectionsTree);
            this.Controls.Add(this.statusLbl);
            this.Name = "ServerConnections";
            this.StartPosition = FormStartPosition.CenterScreen;
            this.Load += new EventHandler(this.ServerConnections_Load);
            this.FormClosed += new FormClosedEventHandler(this.ServerConnections_FormClosed);
            this.ResumeLayout(false);
        }
    }
}
