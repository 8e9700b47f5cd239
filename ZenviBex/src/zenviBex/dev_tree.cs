/*
 * Defines the rows of the devices tree: the local computer or a remote server, non-VINT devices,
 * hub ports, VINT devices and channels, all sharing the fields of _Phidget_ListItem. Each row
 * copies identifying values from a Phidget when built. Each row can be compared with a live
 * Phidget, so an attach or detach event can find its existing row, and also with rows of its own
 * type through Equals and GetHashCode. Server names take part in matching a Phidget only when that
 * Phidget is remote. Rows link up through addChild, and a _Port reads its port state from a Hub
 * channel already among its parent's children.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Phidget22;

namespace zenviBex
{
    /// <summary>
    /// Tree row for a VINT device on a hub port, identified by device ID, serial number,
    /// hub-port-device flag and port number, plus the three server names when remote.
    /// </summary>
    public class _VINTDevice : _Phidget_ListItem, IEquatable<Phidget22.Phidget>
    {
        public Int32 hubSerial;
        public Phidget device;
        public _VINTDevice(Phidget device)
        {
            this.device = device;
            name = device.DeviceName;
            index = device.HubPort;
            version = device.DeviceVersion;
            id = device.DeviceID;
            devClass = device.DeviceClass;
            hubSerial = device.DeviceSerialNumber;
            hubDevice = device.IsHubPortDevice;
            // The SKU column is left empty for hub-port devices, while sku itself is always
            // filled.
            if (!device.IsHubPortDevice)
            {
                skucol = device.DeviceSKU;
            }
            sku = device.DeviceSKU;
            skuRev = device.DeviceSKU_Revision;
            IsRemote = device.IsRemote;
            // For local devices the server fields keep their empty-string defaults, so equality
            // and hashing treat all local rows alike.
            if (this.IsRemote)
            {
                serverName = device.ServerName;
                serverUniqueName = device.ServerUniqueName;
                peerName = device.ServerPeerName;
                serverVersion = device.GetServerVersion();
            }
            // Both firmware flags are computed once here and are not refreshed later.
            firmwareUpgradeAvailable = FirmwareUpgradeController.firmwareUpgradeAvailable(device);
            firmwareDowngradeAvailable = FirmwareUpgradeController.firmwareDowngradeAvailable(device);


            // Each getter has its own try so that a device lacking one still builds; the field
            // then keeps its default of false or null.
            try
            {
                this.supportsSetSpeedVINT = device.VINTDeviceSupportsSetSpeed;
            }
            catch { }

            try
            {
                this.DeviceVINTID = device.DeviceVINTID;
            }
            catch { }

            // A device reporting any of the four firmware-upgrade IDs is marked as in upgrade
            // mode.
            if (id == DeviceID.PN_FIRMWARE_UPGRADE_USB || id == DeviceID.PN_FIRMWARE_UPGRADE_STM32F3 || id == DeviceID.PN_FIRMWARE_UPGRADE_STM32G0 || id == DeviceID.PN_FIRMWARE_UPGRADE_STM32F0)
            {
                this.deviceInFirmwareUpgradeMode = true;
            }
        }

        /// <summary>
        /// Only device Phidgets (not channels) of VINT class can match, and they need the same ID,
        /// serial number, hub-port flag and port number.
        /// </summary>
        public bool Equals(Phidget item)
        {
            if (item.IsChannel)
                return false;
            if (item.DeviceClass != DeviceClass.VINT)
                return false;
            if (item.DeviceID == id && item.DeviceSerialNumber == hubSerial && item.IsHubPortDevice == hubDevice && item.HubPort == index)
            {
                // For a local Phidget each of the three server tests is true outright, so only the
                // final IsRemote check decides.
                if (item.IsRemote ? item.ServerName == serverName : true)
                if (item.IsRemote ? item.ServerUniqueName == serverUniqueName : true)
                if (item.IsRemote ? item.ServerPeerName == peerName : true)
                if (item.IsRemote == IsRemote)
                        return true;
            }
            return false;
        }


        /// <summary>
        /// Dispatches on the exact runtime type: a plain Phidget goes to the Phidget comparison,
        /// another _VINTDevice is compared field by field, and anything else returns false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj.GetType() == typeof(Phidget))
            {
                return Equals((Phidget)obj);
            }
            else if (obj.GetType() == typeof(_VINTDevice))
            {
                _VINTDevice ob = obj as _VINTDevice;
                if (ob.id == id && ob.hubSerial == hubSerial && ob.hubDevice == hubDevice && ob.index == index && ob.serverName == serverName && ob.serverUniqueName == serverUniqueName && ob.peerName == peerName && ob.IsRemote == IsRemote)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Combines the fields Equals compares, starting at 17 and multiplying by 31 each step,
        /// with unchecked letting the product wrap; the type name is mixed in last so rows of
        /// different types with equal fields tend to hash apart.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash = hash * 31 + id.GetHashCode();
                hash = hash * 31 + hubSerial.GetHashCode();
                hash = hash * 31 + hubDevice.GetHashCode();
                hash = hash * 31 + index.GetHashCode();
                hash = hash * 31 + serverName.GetHashCode();
                hash = hash * 31 + serverUniqueName.GetHashCode();
                hash = hash * 31 + peerName.GetHashCode();
                hash = hash * 31 + IsRemote.GetHashCode();
                hash = hash * 31 + "_VINTDevice".GetHashCode();

                
                return hash;
            }
        }
    }

    /// <summary>
    /// Tree row for one channel; it keeps the Phidget itself so it can be opened on demand through
    /// getOpenedPhidget.
    /// </summary>
    public class _Channel : _Phidget_ListItem, IEquatable<Phidget>
    {
        public Int32 hubPort;
        public ChannelSubclass chSubClass;
        public Int32 devSerial;
        public Type phidgetType;
        public bool controlDict = false;
        public Phidget phid;

        public _Channel(Phidget ch)
        {
            phid = ch;
            hubPort = ch.HubPort;
            name = ch.ChannelName;
            // index and channel both hold the channel number; index takes part in equality and
            // hashing.
            index = ch.Channel;
            channel = ch.Channel;
            chClass = ch.ChannelClass;
            chSubClass = ch.ChannelSubclass;
            hubDevice = ch.IsHubPortDevice;
            id = ch.DeviceID;
            sku = ch.DeviceSKU;
            skuRev = ch.DeviceSKU_Revision;
            devSerial = ch.DeviceSerialNumber;
            devClass = ch.DeviceClass;
            phidgetType = ch.GetType();
            IsRemote = ch.IsRemote;
            if (this.IsRemote)
            {
                serverName = ch.ServerName;
                serverUniqueName = ch.ServerUniqueName;
                peerName = ch.ServerPeerName;
                serverVersion = ch.GetServerVersion();
            }
            // A dictionary channel on a device whose serial number is 2 is flagged through
            // controlDict.
            if (ch.ChannelClass == ChannelClass.Dictionary && ch.DeviceSerialNumber == 2)
                controlDict = true;
        }
        
        /// <summary>
        /// Matches on channel class, hub port, serial number and channel number, then the server
        /// names for remote Phidgets, the remote flag, device ID and hub-port flag.
        /// </summary>
        public bool Equals(Phidget item)
        {
            
            if (!item.IsChannel)
                return false;
            if (item.ChannelClass == chClass && item.HubPort == hubPort && item.DeviceSerialNumber == devSerial && item.Channel == index)
            {
                if (item.IsRemote ? item.ServerName == serverName : true)
                if (item.IsRemote ? item.ServerUniqueName == serverUniqueName : true)
                if (item.IsRemote ? item.ServerPeerName == peerName : true)
                if (item.IsRemote == IsRemote)
                if (item.DeviceID == id)
                if (item.IsHubPortDevice == hubDevice)
                        return true;
            }
            return false;
        }

        public override bool Equals(object obj)
        {
            // Any Phidget subclass is accepted here, so typed channel objects reach the Phidget
            // comparison too.
            if (obj is Phidget || obj.GetType().IsSubclassOf(typeof(Phidget)))
            {
                return Equals((Phidget)obj);
            }
            else if (obj.GetType() == typeof(_Channel))
            {
                _Channel ob = obj as _Channel;
                if (ob.chClass == chClass && ob.hubPort == hubPort && ob.devSerial == devSerial && ob.index == index && ob.serverName == serverName && ob.serverUniqueName == serverUniqueName && ob.peerName == peerName && ob.IsRemote == IsRemote && ob.id == id && ob.hubDevice == hubDevice)
                    return true;
            }
            return false;
        }
        /// <summary>
        /// Hashes the same ten fields Equals compares, then the type name, in the same 17 and 31
        /// scheme.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash = hash * 31 + chClass.GetHashCode();
                hash = hash * 31 + hubPort.GetHashCode();
                hash = hash * 31 + devSerial.GetHashCode();
                hash = hash * 31 + index.GetHashCode();
                hash = hash * 31 + serverName.GetHashCode();
                hash = hash * 31 + serverUniqueName.GetHashCode();
                hash = hash * 31 + peerName.GetHashCode();
                hash = hash * 31 + IsRemote.GetHashCode();
                hash = hash * 31 + id.GetHashCode();
                hash = hash * 31 + hubDevice.GetHashCode();
                hash = hash * 31 + "_Channel".GetHashCode();
                return hash;
            }
        }

        /// <summary>
        /// Returns a disposable wrapper; used in a using block, it closes a channel it had to open
        /// and leaves an already-open one open.
        /// </summary>
        public OpenedPhidget getOpenedPhidget()
        {
            return new OpenedPhidget(this.phid);
        }

        public class OpenedPhidget : IDisposable
        {
            public Phidget ch;
            private bool opened = false;

            public OpenedPhidget(Phidget ch)
            {
                this.ch = ch;
                // opened is true when the channel was already open beforehand, and then Dispose
                // leaves it open.
                opened = ch.IsOpen;
                if (!opened)
                {
                    try
                    {
                        // The open waits 4000 ms for a remote channel and 1000 ms for a local one.
                        ch.Open(ch.IsRemote ? 4000 : 1000);
                    }
                    catch (Exception e)
                    {
                        try
                        {
                            // After a failed open the channel is closed, ignoring any error from
                            // that close, before the exception is thrown on.
                            ch.Close();
                        }
                        catch
                        {
                        }
                        throw e;
                    }
                }
            }
            /// <summary>
            /// Errors from Close are swallowed, so disposing does not throw.
            /// </summary>
            public void Dispose()
            {
                try
                {
                    if (!opened)
                        ch.Close();
                }
                catch
                {
                }
            }

        }
    }
        

   /// <summary>
   /// Tree row for one hub port, identified by device ID, serial number and port number, plus
   /// server names when remote.
   /// </summary>
   public class _Port : _Phidget_ListItem, IEquatable<Phidget22.Phidget>
    {
        public Int32 devSerial;
        /// <summary>
        /// These defaults remain whenever the port state cannot be read: VINT mode, powered, and no
        /// auto set speed.
        /// </summary>
        public HubPortMode portMode = HubPortMode.VINT;
        public bool powered = true;
        public bool supportsAutoSetSpeed = false;
        public bool portInfoUnsupported = false;

        public _Port(Phidget device, _Phidget_ListItem parent)
        {
            index = device.HubPort;
            this.parent = parent;
            id = device.DeviceID;
            devClass = device.DeviceClass;
            sku = device.DeviceSKU;
            skuRev = device.DeviceSKU_Revision;
            devSerial = device.DeviceSerialNumber;
            IsRemote = device.IsRemote;
            if (this.IsRemote)
            {
                serverName = device.ServerName;
                serverUniqueName = device.ServerUniqueName;
                peerName = device.ServerPeerName;
                serverVersion = device.GetServerVersion();
            }
            try
            {
                this.supportsSetSpeedVINT = device.HubPortSupportsSetSpeed;
            }
            catch { }

            // Port state is queried only for local parents, so remote ports keep the defaults.
            if (!parent.IsRemote)
            {
                try
                {
                    // Looks for the Hub channel among the parent's children; if it is not there
                    // yet, the defaults stay.
                    var hub = parent.children.Where(ch => ch is _Channel && ch.chClass == ChannelClass.Hub).FirstOrDefault();
                    if(hub != null)
                    {
                        // The three reads share one try, so a failure partway keeps the values
                        // already read and leaves the rest at their defaults.
                        this.powered = ((Hub)((_Channel)hub).phid).GetPortPower(index);
                        this.portMode = ((Hub)((_Channel)hub).phid).GetPortMode(index);
                        this.supportsAutoSetSpeed = ((Hub)((_Channel)hub).phid).GetPortSupportsAutoSetSpeed(index);
                    }
                    
                }
                catch { }
            }

            updateName();
        }

        /// <summary>
        /// Call again after changing powered or portMode. For port 2, unpowered, in VINT mode with
        /// set speed support, the name becomes "Port 2 (Unpowered) (HighSpeed)". A non-VINT mode
        /// adds the mode's enum name followed by "Mode" instead of the HighSpeed tag.
        /// </summary>
        public void updateName()
        {
            name = "Port " + index.ToString();
            if (!powered)
                name += " (Unpowered)";
            if (portMode != HubPortMode.VINT)
                name += " (" + portMode.ToString() + " Mode)";
            else if (this.supportsSetSpeedVINT)
                name += " (HighSpeed)";

        }

        /// <summary>
        /// Unlike _VINTDevice, the hub-port-device flag is not compared; ID, serial number and port
        /// number decide, plus server names when remote.
        /// </summary>
        public bool Equals(Phidget item)
        {
            if (item.IsChannel)
                return false;
            if (item.DeviceClass != DeviceClass.VINT)
                return false;
            if (item.DeviceID == id && item.DeviceSerialNumber == devSerial && item.HubPort == index)
            {
                if (item.IsRemote ? item.ServerName == serverName : true)
                if (item.IsRemote ? item.ServerUniqueName == serverUniqueName : true)
                if (item.IsRemote ? item.ServerPeerName == peerName : true)
                if (item.IsRemote == IsRemote)
                        return true;
            }
            return false;
        }


        public override bool Equals(object obj)
        {
            if (obj.GetType() == typeof(Phidget))
            {
                return Equals((Phidget)obj);
            }
            else if (obj.GetType() == typeof(_Port))
            {
                _Port ob = obj as _Port;
                if (ob.id == id && ob.devSerial == devSerial && ob.index == index && ob.serverName == serverName && ob.serverUniqueName == serverUniqueName && ob.peerName == peerName && ob.IsRemote == IsRemote)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Hashes the seven fields Equals compares, then the type name.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash = hash * 31 + id.GetHashCode();
                hash = hash * 31 + devSerial.GetHashCode();
                hash = hash * 31 + index.GetHashCode();
                hash = hash * 31 + serverName.GetHashCode();
                hash = hash * 31 + serverUniqueName.GetHashCode();
                hash = hash * 31 + peerName.GetHashCode();
                hash = hash * 31 + IsRemote.GetHashCode();
                hash = hash * 31 + "_Port".GetHashCode();


                return hash;
            }
        }
    }

    /// <summary>
    /// Root row for either all local Phidgets or one remote server; a remote server is identified
    /// by serverUniqueName alone.
    /// </summary>
    public class _Computer : _Phidget_ListItem, IEquatable<Phidget>, IEquatable<PhidgetServer>
    {
        public bool mdnsDetached = false;
        public string hostName = "";
        public string address;
        public Int32 port;

        /// <summary>
        /// For a local Phidget only IsRemote and the name get set here.
        /// </summary>
        public _Computer(Phidget device)
        {
            IsRemote = device.IsRemote;
            if (this.IsRemote)
            {
                serverName = device.ServerName;
                serverUniqueName = device.ServerUniqueName;
                hostName = device.ServerHostname;
                updateAddress(device.ServerPeerName);
                serverVersion = device.GetServerVersion();
            }
            UpdateName();
        }

        /// <summary>
        /// peerName is rebuilt as address and port joined by a colon, so it stays consistent with
        /// the two fields.
        /// </summary>
        public void updateAddress(PhidgetServer server)
        {
            this.peerName = server.Address + ":" + server.Port.ToString();
            this.address = server.Address;
            this.port = server.Port;
        }

        /// <summary>
        /// Splits at the colon, so "host:5661" gives address "host" and port 5661; with no colon or
        /// a non-numeric port, address becomes "???" and port -1.
        /// </summary>
        public void updateAddress(string peername)
        {
            this.peerName = peername;
            try
            {
                this.address = peername.Split(':')[0];
                this.port = Int32.Parse(peername.Split(':')[1]);
            }
            catch
            {
                this.address = "???";
                this.port = -1; 
            }
        }

        /// <summary>
        /// Built from a server-added event by forwarding its server and key-value handle.
        /// </summary>
        public _Computer(Phidget22.Events.NetServerAddedEventArgs e): this(e.Server, e.Kv) {}

        /// <summary>
        /// Rows built from server discovery are always remote and keyed by server.Name as the
        /// unique name; update fills in everything else.
        /// </summary>
        public _Computer(PhidgetServer server, IntPtr kv)
        {
            IsRemote = true;
            serverUniqueName = server.Name;
            update(server, kv);
        }

        public void update(PhidgetServer server, IntPtr kv)
        {

            hostName = server.Hostname;
            // serverName comes from the key-value data under the srvname key rather than straight
            // from server.Name.
            serverName = Net.GetKeyValue_String(kv, "srvname", server.Name);
            updateAddress(server);
            // auth is true when bit 0 of the server flags is set.
            auth = (server.Flags & 0x01) == 0x01;

            this.UpdateName();
        }

        public void update(Phidget22.Events.NetServerChangedEventArgs e)
        {
            this.update(e.Server, e.Kv);
        }


        /// <summary>
        /// Remote rows read "Remote Server: " plus the server name and, in parentheses, the
        /// hostname, or the address when the hostname is empty; the local row is "Local Phidgets".
        /// </summary>
        public void UpdateName()
        {
            if (IsRemote)
            {

                string displayName;
                if (hostName.Length > 0)
                    displayName = hostName;
                else
                    displayName = address;
                name = "Remote Server: " + serverName + " (" + displayName + ")";
            }
            else
                name = "Local Phidgets";
        }

        /// <summary>
        /// A server matches only a remote row with the same unique name.
        /// </summary>
        public bool Equals(PhidgetServer server)
        {
            if (!IsRemote)
                return false;
            return this.serverUniqueName.Equals(server.Name);
        }

        /// <summary>
        /// Two remote sides match on unique server name; otherwise the result is whether both are
        /// local, so every local Phidget belongs to the local row.
        /// </summary>
        public bool Equals(Phidget item)
        {
            if (IsRemote && item.IsRemote)
                return item.ServerUniqueName == serverUniqueName;
            else
                return (item.IsRemote == IsRemote);
        }


        /// <summary>
        /// Rows compare by unique name and remote flag only, so address, hostname and display name
        /// can change without changing identity.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj.GetType() == typeof(Phidget))
            {
                return Equals((Phidget)obj);
            }
            if (obj.GetType() == typeof(PhidgetServer))
            {
                return Equals((PhidgetServer)obj);
            }
            else if (obj.GetType() == typeof(_Computer))
            {
                _Computer ob = obj as _Computer;
                if (ob.serverUniqueName == serverUniqueName && ob.IsRemote == IsRemote)
                    return true;
            }
            return false;
        }


        /// <summary>
        /// Remote rows hash their unique name and the local row its display name, which agrees with
        /// Equals since all local rows share both.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                if (IsRemote)
                    hash = hash * 31 + this.serverUniqueName.GetHashCode();
                else
                    hash = hash * 31 + this.name.GetHashCode();
                hash = hash * 31 + "_Computer".GetHashCode();


                return hash;
            }
        }
    }

    /// <summary>
    /// A row of the devices tree: the local computer or a remote server, a device, a hub port, a
    /// VINT device or a channel. The columns read name, skucol, label, serialNumber, channel and
    /// version by name.
    /// </summary>
    public class _Phidget_ListItem
    {
        public string name;
        /// <summary>
        /// Holds the port number for _Port and _VINTDevice and the channel number for _Channel, and
        /// takes part in their equality.
        /// </summary>
        public int index;
        /// <summary>
        /// version, serialNumber and channel stay null on rows that don't set them; serialNumber is
        /// set only by _Phidget, and channel only by _Channel.
        /// </summary>
        public object version;
        public DeviceID id;
        public DeviceClass devClass;
        public bool hubDevice;
        public string skucol;
        public string sku;
        public string skuRev;
        public string label;
        public int? serialNumber;
        public object channel;
        public ChannelClass chClass;
        public bool IsRemote;
        // Empty rather than null, because the subclasses hash them whether remote or not.
        public string serverName = "";
        public string serverUniqueName = "";
        public string peerName = "";
        public object serverVersion;
        public object DeviceVINTID;
        public bool firmwareUpgradeAvailable;
        public bool firmwareDowngradeAvailable;
        public bool supportsSetSpeedVINT;
        public bool deviceInFirmwareUpgradeMode;
        public bool auth;
        /// <summary>
        /// Set by addChild; _Port also sets it directly in its constructor.
        /// </summary>
        public _Phidget_ListItem parent;
        public List<_Phidget_ListItem> children = new List<_Phidget_ListItem>();

        /// <summary>
        /// The item for a Phidget the manager reports: a channel, a VINT device or another device.
        /// </summary>
        public static _Phidget_ListItem create(Phidget phid)
        {
            // Channels are checked first, so device class only decides between the two device row
            // types.
            if (phid.IsChannel)
                return new _Channel(phid);
            if (phid.DeviceClass == DeviceClass.VINT)
                return new _VINTDevice(phid);
            return new _Phidget(phid);
        }

        public void addChild(_Phidget_ListItem child)
        {
            child.parent = this;
            children.Add(child);
        }

        /// <summary>
        /// List.Remove finds the child through the overridden Equals, so the first row equal by
        /// identity fields is removed even if it is a different object.
        /// </summary>
        public void removeChild(_Phidget_ListItem child)
        {
            children.Remove(child);
        }

        public bool canExpand
        {
            get { return children.Count > 0; }
        }

        /// <summary>
        /// A copy, so the tree can walk it while attach events change the children.
        /// </summary>
        public System.Collections.IEnumerable childrenForTreeView
        {
            get { return children.ToList(); }
        }

        /// <summary>
        /// The local computer opens, and remote servers when the Expand Servers option is on. Hubs
        /// open to show their ports and ports to show the device plugged into them; devices keep
        /// their channels folded.
        /// </summary>
        public bool shouldExpandByDefault()
        {
            if (this is _Computer)
                return !IsRemote || Properties.Settings.Default.expandServers;
            return this is _Port || children.Any(c => c is _Port);
        }

        /// <summary>
        /// The name a firmware file for this device starts with (non-VINT devices).
        /// </summary>
        public string DeviceFirmwareUpgradeString
        {
            get { return sku; }
        }
    }

    /// <summary>
    /// Tree item for a device that is not a VINT device, such as a USB device, a hub or a
    /// dictionary. Its identity is the device ID, serial number and, for remote devices, the
    /// three server names.
    /// </summary>
    public class _Phidget : _Phidget_ListItem, IEquatable<Phidget>
    {
        public Phidget device;

        public _Phidget(Phidget device)
        {
            this.device = device;
            name = device.DeviceName;
            version = device.DeviceVersion;
            id = device.DeviceID;
            devClass = device.DeviceClass;
            // serialNumber is set only here, so among the row types only non-VINT devices fill the
            // serial column.
            serialNumber = device.DeviceSerialNumber;
            skucol = device.DeviceSKU;
            sku = device.DeviceSKU;
            skuRev = device.DeviceSKU_Revision;
            label = device.DeviceLabel;
            IsRemote = device.IsRemote;
            if (this.IsRemote)
            {
                serverName = device.ServerName;
                serverUniqueName = device.ServerUniqueName;
                peerName = device.ServerPeerName;
                serverVersion = device.GetServerVersion();
            }
            firmwareUpgradeAvailable = FirmwareUpgradeController.firmwareUpgradeAvailable(device);
            firmwareDowngradeAvailable = FirmwareUpgradeController.firmwareDowngradeAvailable(device);

            if (id == DeviceID.PN_FIRMWARE_UPGRADE_USB || id == DeviceID.PN_FIRMWARE_UPGRADE_STM32F3 || id == DeviceID.PN_FIRMWARE_UPGRADE_STM32G0 || id == DeviceID.PN_FIRMWARE_UPGRADE_STM32F0)
            {
                this.deviceInFirmwareUpgradeMode = true;
            }
        }

        /// <summary>
        /// Rejects channels and VINT-class devices, then requires the same ID, serial number and
        /// remote flag, plus matching server names when remote.
        /// </summary>
        public bool Equals(Phidget item)
        {
            if (item.IsChannel)
                return false;
            if (item.DeviceClass == DeviceClass.VINT)
                return false;
            if (item.DeviceID == id && item.DeviceSerialNumber == serialNumber && item.IsRemote == IsRemote)
            {
                if (item.IsRemote ? item.ServerName == serverName : true)
                if (item.IsRemote ? item.ServerUniqueName == serverUniqueName : true)
                if (item.IsRemote ? item.ServerPeerName == peerName : true)
                        return true;
            }
            return false;
        }

        /// <summary>
        /// Same exact-type dispatch as the other rows: a plain Phidget or another _Phidget,
        /// anything else is unequal.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj.GetType() == typeof(Phidget))
            {
                return Equals((Phidget)obj);
            }
            else if (obj.GetType() == typeof(_Phidget))
            {
                _Phidget ob = obj as _Phidget;
                if (ob.id == id && ob.serialNumber == serialNumber && ob.serverName == serverName && ob.serverUniqueName == serverUniqueName && ob.peerName == peerName && ob.IsRemote == IsRemote)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Hashes the six fields Equals compares, then the type name.
        /// </summary>
        public override int GetHashCode()
        {
            unchecked
            {
                var hash = 17;
                hash = hash * 31 + id.GetHashCode();
                hash = hash * 31 + serialNumber.GetHashCode();
                hash = hash * 31 + serverName.GetHashCode();
                hash = hash * 31 + serverUniqueName.GetHashCode();
                hash = hash * 31 + peerName.GetHashCode();
                hash = hash * 31 + IsRemote.GetHashCode();
                hash = hash * 31 + "_Phidget".GetHashCode();
                return hash;
            }
        }
    }
}
