/*
 * Builds the device tree's context menus and the product Help drop-down for the selected tree
 * item, then carries out each menu command against that item. setupDeviceMenus stores the
 * selection in selectedDeviceTableItem and turns entries on by item kind, and most click handlers
 * read that field back. The password and server-clients handlers read devicesTable.SelectedObject
 * instead. Most device commands open a channel with getOpenedPhidget inside a using block and
 * report PhidgetExceptions through showPhidgetExceptionMessageBox, passing whether the open had
 * succeeded. Firmware changes run on a BackgroundWorker while a modal progress dialog blocks the
 * form, and completion closes the dialog and schedules a tree update.
 */
using System;
using System.IO;
using System.Reflection;
using Phidget22;
using System.Windows.Forms;
using System.Threading;
using System.Diagnostics;
using System.Collections.Generic;
using System.ComponentModel;
using BrightIdeasSoftware;
using System.Security.Cryptography;
using Microsoft.WindowsAPICodePack.Dialogs;
using System.Data;
using System.Linq;
using System.Windows.Forms.DataVisualization.Charting;
using System.Configuration;
using Microsoft.Win32;
using Newtonsoft.Json;

namespace zenviBex
{
    public partial class Form1 : Form, IMessageFilter
    {
        /// <summary>
        /// Sets up the Help drop-down and the right-click entries for the newly selected tree item
        /// and records it as selectedDeviceTableItem, which the click handlers below act on. Item
        /// kinds are tested independently, so a VINT device or Phidget with exactly one channel
        /// gets both the channel entries and the device entries.
        /// </summary>
        void setupDeviceMenus(_Phidget_ListItem item)
        {
            // Selecting the item that is already selected returns at once, leaving the menus and
            // their texts as they are.
            if (this.selectedDeviceTableItem != null && item != null && item == this.selectedDeviceTableItem)
                //already selected
                return;

            this.selectedDeviceTableItem = item;
            // Every branch below only enables entries, makes them visible or sets their text, so
            // any reset from an earlier selection has to happen here, before them.
            disableDeviceMenuItems();
            // Setup the Product Help menu
            this.productHelpDropDown.DropDownItems.Clear();
            if (item is _VINTDevice || item is _Phidget || item is _Channel)
            {
                // skuRev may name several product pages separated by '/'. For example
                // "P1/Dictionary" yields "P1 Documentation", tagged "products/details/P1", and
                // "Dictionary Documentation", tagged "docs/Phidget_Dictionary".
                string skuRev = item.skuRev;
                if (!skuRev.StartsWith("FIRMWARE_UPGRADE"))
                {
                    // For items flagged hubDevice, the pages come from the item two levels up in
                    // the tree rather than from the item itself.
                    if (item.hubDevice)
                        skuRev = item.parent.parent.skuRev;

                    string[] pages = skuRev.Split('/');
                    foreach (string page in pages)
                    {
                        // Create a ToolStripMenuItem for this product site.
                        ToolStripMenuItem pageItem = new ToolStripMenuItem(page + " Documentation");

                        // Add a Click event handler to the ToolStripMenuItem.
                        pageItem.Click += new EventHandler(this.productPageLink_Click);

                        // The Tag holds the path that productPageLink_Click receives; "Dictionary"
                        // is the one page name that maps to a docs path instead of a product
                        // details path.
                        if (page == "Dictionary")
                            pageItem.Tag = "docs/Phidget_Dictionary";
                        else
                            pageItem.Tag = "products/details/" + page;

                        // Add the new ToolStripMenuItem to the end of the menu.
                        this.productHelpDropDown.DropDownItems.Add(pageItem);
                    }
                    // Split returns at least one element, so any item reaching this point gets at
                    // least one documentation entry and an enabled drop-down.
                    this.productHelpDropDown.Enabled = true;
                }
            }

            // Enable/Disable Device Right Click Menu
            enableChannelPersistenceToolStripMenuItem.Text = "Enable Channel Persistence";
            // Both persistence entries get the same text. The click handler reads the first
            // entry's Text to decide whether to turn persistence on or off, so the text is the
            // toggle state.
            enableChannelPersistenceToolStripMenuItem1.Text = "Enable Channel Persistence";
            if (item is _Channel)
            {
                // This branch enables the first persistence entry and the first properties entry;
                // the single-channel device branch below enables both variants of each.
                _Channel ch = item as _Channel;
                
                openSelectedChannelToolStripMenuItem.Enabled = true;
                channelPropertiesToolStripMenuItem.Enabled = true;
                enableChannelPersistenceToolStripMenuItem.Enabled = true;
                // The text is read from the live channel setting, so the menu offers the opposite
                // of the current persistence state.
                if (ch.phid.ChannelPersistence)
                {
                    enableChannelPersistenceToolStripMenuItem.Text = "Disable Channel Persistence";
                    enableChannelPersistenceToolStripMenuItem1.Text = "Disable Channel Persistence";
                }

                // Magnetometer calibration is offered for Spatial and Magnetometer channels; the
                // click handler launches the calibrator for the channel's parent device.
                if (item.chClass == ChannelClass.Spatial || item.chClass == ChannelClass.Magnetometer)
                {
                    channelCalibrateMagnetometerToolStripMenuItem.Enabled = true;
                    channelCalibrateMagnetometerToolStripMenuItem.Visible = true;
                }
            }
            else if (item.children.Count == 1 && item.children[0] is _Channel)
            {
                // A device with exactly one channel is treated as that channel, matching the
                // single-child rule in the open, persistence and properties handlers.
                _Channel ch = item.children[0] as _Channel;
                
                openSelectedChannelToolStripMenuItem.Enabled = true;
                channelPropertiesToolStripMenuItem.Enabled = true;
                channelPropertiesToolStripMenuItem1.Enabled = true;
                enableChannelPersistenceToolStripMenuItem.Enabled = true;
                enableChannelPersistenceToolStripMenuItem1.Enabled = true;
                if (ch.phid.ChannelPersistence)
                {
                    enableChannelPersistenceToolStripMenuItem.Text = "Disable Channel Persistence";
                    enableChannelPersistenceToolStripMenuItem1.Text = "Disable Channel Persistence";
                }

                if (ch.chClass == ChannelClass.Spatial || ch.chClass == ChannelClass.Magnetometer)
                {
                    channelCalibrateMagnetometerToolStripMenuItem.Enabled = true;
                    channelCalibrateMagnetometerToolStripMenuItem.Visible = true;
                }
            }

            if (item is _VINTDevice || item is _Phidget)
            {
                // The device-level calibration entry appears when at least one child is a Spatial
                // or Magnetometer channel; the loop stops at the first match.
                foreach (_Phidget_ListItem chitem in item.children)
                {
                    if (chitem.chClass == ChannelClass.Spatial || chitem.chClass == ChannelClass.Magnetometer)
                    {
                        deviceCalibrateMagnetometerToolStripMenuItem1.Enabled = true;
                        deviceCalibrateMagnetometerToolStripMenuItem1.Visible = true;
                        break;
                    }
                }
                // Devices and Phidgets both get Properties. Setting a label is offered for
                // _Phidget items and not for _VINTDevice items.
                devicePropertiesToolStripMenuItem.Enabled = true;
                if (item is _Phidget)
                {
                    setDeviceLabelToolStripMenuItem.Enabled = true;
                }
                // The SetSpeed entry becomes visible when the parent port reports support, and is
                // enabled only if the device also reports support, so it can show greyed out.
                if (item is _VINTDevice && item.hubDevice == false && item.parent.supportsSetSpeedVINT)
                {
                    setVINTSpeedToolStripMenuItem1.Visible = true;

                    if (item.supportsSetSpeedVINT)
                        setVINTSpeedToolStripMenuItem1.Enabled = true;
                }
                
                    // Enable/Disable Device Right Click Menu for firmware
                    if (item.firmwareUpgradeAvailable)
                    {
                        // Upgrade and downgrade entries follow flags on the item itself; nothing
                        // here checks the firmware files.
                        this.upgradeFirmwareToolStripMenuItem.Enabled = true;
                    }
                    if (item.firmwareDowngradeAvailable)
                    {
                        this.downgradeFirmwareToolStripMenuItem.Enabled = true;
                    }
                    // In firmware upgrade mode the upgrade entry becomes "Restore Firmware..." and
                    // downgrade is hidden, since the upgrade path is then the way back to working
                    // firmware.
                    if (item.deviceInFirmwareUpgradeMode)
                    {
                        this.upgradeFirmwareToolStripMenuItem.Text = "Restore Firmware...";
                        this.downgradeFirmwareToolStripMenuItem.Visible = false;
                    }
                    else
                    {
                        this.upgradeFirmwareToolStripMenuItem.Text = "Upgrade Firmware...";
                        this.downgradeFirmwareToolStripMenuItem.Visible = true;
                    }
                    // Enable/Disable Device Right Click Menu for flashing new firmware
                    if (item.hubDevice == false)
                    {
                        // Flashing from a file and entering or leaving upgrade mode are offered
                        // only for items not flagged hubDevice; the entry's text reflects the
                        // item's current mode.
                        this.flashDeviceFirmwareFromFileToolStripMenuItem.Enabled = true;
                        this.enterExitFirmwareUpgradeModeToolStripMenuItem.Enabled = true;
                        if (item.deviceInFirmwareUpgradeMode)
                        {
                            this.enterExitFirmwareUpgradeModeToolStripMenuItem.Text = "Exit Firmware Upgrade mode...";
                        }
                        else
                        {
                            this.enterExitFirmwareUpgradeModeToolStripMenuItem.Text = "Enter Firmware Upgrade mode...";
                        }
                    }
                    // reboot menu for VINT devices
                    if (item is _VINTDevice)
                    {
                        // Reboot is offered for VINT devices only, although the handler itself
                        // works on any item with a channel child.
                        this.rebootToolStripMenuItem.Enabled = true;
                    }
            }

            if (item is _Port)
            {
                // Port items get power and firmware-upgrade-flag commands; AutoSetSpeed commands
                // are enabled only when the port reports support for them.
                _Port vSitem = item as _Port;
                enablePortPowerToolStripMenuItem.Enabled = true;
                disablePortPowerToolStripMenuItem.Enabled = true;
                enableFirmwareUpgradeModeToolStripMenuItem1.Enabled = true;
                if (vSitem.supportsAutoSetSpeed)
                {
                    this.enableAutoSetSpeedToolStripMenuItem.Enabled = true;
                    this.disableAutoSetSpeedToolStripMenuItem.Enabled = true;
                }
            }
            if (item is _Computer)
            {
                _Computer comp = item as _Computer;
                // Password and server-client commands apply only to remote computer entries.
                if (comp.IsRemote)
                {
                    if (comp.auth)
                    {
                        // Password entry is enabled when the computer's auth flag is set.
                        this.enterPasswordToolStripMenuItem.Enabled = true;
                    }

                    //If there's a server connection fired up, enable it
                    foreach (_Phidget_ListItem vint in item.children)
                    {
                        // A child MeshDongle item with serialNumber 2 enables the server clients
                        // entry; showServerClientsToolStripMenuItem_Click repeats the same test to
                        // find the channel it opens.
                        if (vint.devClass == DeviceClass.MeshDongle && vint.serialNumber == 2)
                        {
                            this.showServerClientsToolStripMenuItem.Enabled = true;
                            // The return stops scanning at the first matching child; no further
                            // setup follows the loop.
                            return;
                        }
                    }
                }
            }
        }

        private void openLogsFolderToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the folder in the default file browser rather than running anything.
            Program.Open(logsPath.FullName);
        }

        /// <summary>
        /// Starts the separate CompassCalibrator program for the selected device, passing its
        /// address on the command line.
        /// </summary>
        private void calibrateMagnetometerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;

            _Phidget_ListItem dev = selectedDeviceTableItem;
            // A selected channel is replaced by its parent so the calibrator is always given a
            // device address.
            if (selectedDeviceTableItem is _Channel)
                dev = selectedDeviceTableItem.parent;

            try
            {
                List<string> args = new List<string>();
                // VINT devices are addressed by hub port and hub serial, others by their own
                // serial. For example, a VINT device at index 2 on hub 12345 gives "-v 2 -n
                // 12345".
                if (dev.devClass == DeviceClass.VINT)
                {
                    args.Add("-v");
                    args.Add(((_VINTDevice)dev).index.ToString());
                    args.Add("-n");
                    args.Add(((_VINTDevice)dev).hubSerial.ToString());
                }
                else
                {
                    args.Add("-n");
                    args.Add(dev.serialNumber.ToString());
                }
                if (dev.IsRemote)
                {
                    args.Add("-s");
                    // The server name is quoted with inner quotes backslash-escaped, so a name
                    // like my "lab" becomes "my \"lab\"" and stays a single argument.
                    args.Add("\"" + dev.serverName.Replace("\"", "\\\"") + "\"");
                }
                string parms = String.Join(" ", args.ToArray());
                Process Run = new Process();
                string startupPath = System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
                // The calibrator is looked up beside the running assembly, not on the PATH or in
                // the working directory.
                Run.StartInfo.FileName = startupPath + "\\CompassCalibrator.exe";
                Run.StartInfo.Arguments = parms;
                // Start does not wait for the calibrator to exit; errors starting it, such as a
                // missing executable, land in the catch below.
                Run.Start();

            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error running compass calibrator: " + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }

        }

        private void upgradeFirmwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;
               
            // The second argument false selects an upgrade;
            // downgradeFirmwareToolStripMenuItem_Click reaches the same method with true.
            upgradeFirmware(selectedDeviceTableItem, false);
        }

        private void downgradeFirmwareToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;
            downgradeFirmware(selectedDeviceTableItem);
        }

        /// <summary>
        /// Shared by every firmware run: the worker calls upgrade on it and the progress dialog is
        /// handed the same instance.
        /// </summary>
        FirmwareUpgradeController firmwareUpgrader = new FirmwareUpgradeController();
        /// <summary>
        /// Kept as a field so firmwareUpgradeWorker_RunWorkerCompleted can close the dialog; each
        /// run replaces it with a new one.
        /// </summary>
        UpgradeProgressDialog upgradeWaitDialog;

        /// <summary>
        /// Sends the newest firmware image (or, with downgrade, the newest one older than the
        /// running firmware) through the same worker and progress window as "Flash Firmware from
        /// File".
        /// </summary>
        void upgradeFirmware(_Phidget_ListItem item, bool downgrade)
        {
            // The image is chosen from the first child that is a _Channel, and that channel is the
            // one the worker upgrades.
            _Channel ch = item.children.OfType<_Channel>().First();
            byte[] fwdata = FirmwareUpgradeController.firmwareImage(ch.phid, !downgrade);

            try
            {
                // The dialog mode only sets how the progress window presents the run; the image
                // passed to the worker already determines what is flashed.
                upgradeWaitDialog = new UpgradeProgressDialog(downgrade ? UpgradeProgressDialog.FirmwareChangeMode.DOWNGRADE : UpgradeProgressDialog.FirmwareChangeMode.UPGRADE);
                upgradeWaitDialog.Owner = this;

                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(firmwareUpgradeWorker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(firmwareUpgradeWorker_RunWorkerCompleted);
                // The worker must start before ShowDialog, because ShowDialog blocks here until
                // RunWorkerCompleted closes the dialog. The modal loop keeps pumping messages, so
                // the completion event, raised on this UI thread, can still run.
                worker.RunWorkerAsync(new object[] { ch, fwdata });
                // The controller is attached after the worker starts but before the dialog is
                // shown.
                upgradeWaitDialog.firmwareUpgrader = firmwareUpgrader;
                upgradeWaitDialog.ShowDialog();
            }
            catch (Exception ex)
            {
                // Catches failures while setting up the dialog or worker; failures inside the
                // upgrade itself arrive in firmwareUpgradeWorker_RunWorkerCompleted instead.
                MessageBox.Show(this, "Error during upgrade: " + ex.Message);
            }
        }

        void downgradeFirmware(_Phidget_ListItem item)
        {
            upgradeFirmware(item, true);
        }

        /// <summary>
        /// Flashes a firmware file the user picks, sending it through the same worker and progress
        /// dialog as upgradeFirmware.
        /// </summary>
        private void flashDeviceFirmwareFromFileToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;

            String deviceName;
            String fwExt;
            // VINT devices expect ".bin.obf" files named after the SKU; other devices expect
            // ".bin.rc4" files named after DeviceFirmwareUpgradeString.
            if (selectedDeviceTableItem is _VINTDevice)
            {
                fwExt = ".bin.obf";
                // An empty name makes the StartsWith check below match every file, so only the
                // extension is checked for a device already in firmware upgrade mode.
                if (selectedDeviceTableItem.deviceInFirmwareUpgradeMode)
                    deviceName = "";//Don't try to match any skus, we're plugged in in bootloader
                else
                    deviceName = selectedDeviceTableItem.sku;
            }
            else
            {
                fwExt = ".bin.rc4";
                deviceName = selectedDeviceTableItem.DeviceFirmwareUpgradeString;
            }

            // The first child is used as the channel to flash, so an item without children is
            // refused before the file dialog opens.
            if (selectedDeviceTableItem.children.Count < 1)
            {
                MessageBox.Show(this, "Device has no channels", "Error", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                return;
            }
            _Channel ch = selectedDeviceTableItem.children[0] as _Channel;
            openFirmwareDialog.Filter = "Firmware Upgrade Files (*" + fwExt + ")| *" + fwExt;

            if (openFirmwareDialog.ShowDialog(this) != DialogResult.OK)
                return;

            String fn = openFirmwareDialog.FileName;
            if (!File.Exists(openFirmwareDialog.FileName))
            {
                MessageBox.Show(this, "File not found");
                return;
            }
            // A mismatch is only a warning. For example, with deviceName "P1" and ".bin.obf", a
            // file named "P2_100.bin.obf" triggers the Yes/No prompt, and Yes flashes it anyway.
            if (!fn.EndsWith(fwExt) || !Path.GetFileName(fn).StartsWith(deviceName))
            {
                if (MessageBox.Show(this, "Filename (" + Path.GetFileName(fn) + ") does not match expected ("
                    + deviceName + "XXX" + fwExt + "), continue anyway?", "Unexpected Filename", MessageBoxButtons.YesNo)
                    != DialogResult.Yes)
                    return;
            }


            try
            {
                // The whole file is read into memory and handed to the worker as is; it always
                // runs in UPGRADE mode, whatever version the file holds.
                byte[] fwdata = File.ReadAllBytes(fn);

                upgradeWaitDialog = new UpgradeProgressDialog(UpgradeProgressDialog.FirmwareChangeMode.UPGRADE);
                upgradeWaitDialog.Owner = this;

                BackgroundWorker worker = new BackgroundWorker();
                worker.DoWork += new DoWorkEventHandler(firmwareUpgradeWorker_DoWork);
                worker.RunWorkerCompleted += new RunWorkerCompletedEventHandler(firmwareUpgradeWorker_RunWorkerCompleted);
                worker.RunWorkerAsync(new object[] { ch, fwdata });
                upgradeWaitDialog.firmwareUpgrader = firmwareUpgrader;
                upgradeWaitDialog.ShowDialog();
    
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error during upgrade: " + ex.Message);
            }

        }

        /// <summary>
        /// Runs on a worker thread. The argument array order, channel then image bytes, is fixed by
        /// both callers. Any exception thrown by upgrade is not caught here and arrives as e.Error
        /// in the completion handler.
        /// </summary>
        void firmwareUpgradeWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            object[] args = (object[])e.Argument;
            firmwareUpgrader.upgrade(((_Channel)args[0]).phid, (byte[])args[1]);
        }

        void firmwareUpgradeWorker_RunWorkerCompleted(object sender, RunWorkerCompletedEventArgs e)
        {
            // Closing the dialog ends the ShowDialog call in upgradeFirmware or the flash handler,
            // letting that method return.
            upgradeWaitDialog.Close();
            // PhidgetExceptions get the detailed Phidget message box; other errors get their plain
            // message. A null Error counts as success and shows nothing.
            if (e.Error is PhidgetException)
                showPhidgetExceptionMessageBox("Error during upgrade", false, (PhidgetException)e.Error);
            else if (e.Error != null)
                MessageBox.Show(this, "Error during upgrade: " + e.Error.Message);
            // The device detaches and attaches again with its new firmware, or stays in firmware
            // upgrade mode after a failure; the tree shows whichever it is.
            scheduleTreeUpdate();
        }

        

        /// <summary>
        /// Acts as a toggle: a channel already of class FirmwareUpgrade is rebooted normally, and
        /// anything else is rebooted into firmware upgrade mode with RebootFirmwareUpgrade.
        /// </summary>
        private void enterFirmwareUpgradeModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;
            _Channel ch = selectedDeviceTableItem.children[0] as _Channel;
            // The flag is set only once getOpenedPhidget has returned, so an exception thrown by
            // the open itself is reported with opened still false.
            bool opened = false;
            try
            {
                // The wrapper is disposed when the block ends, whether the reboot call returns or
                // throws.
                using (_Channel.OpenedPhidget och = ch.getOpenedPhidget())
                {
                    opened = true;
                    if (och.ch.ChannelClass == ChannelClass.FirmwareUpgrade)
                        och.ch.Reboot();
                    else
                        och.ch.RebootFirmwareUpgrade(1000);
                 }
            }
            catch (PhidgetException pe)
            {
                showPhidgetExceptionMessageBox("Error rebooting device", opened, pe);
            }

        }

        /// <summary>
        /// Mirror of the handler above: a channel of class FirmwareUpgrade is rebooted through
        /// RebootFirmwareUpgrade, others with a plain Reboot.
        /// </summary>
        private void rebootToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;
            _Channel ch = selectedDeviceTableItem.children[0] as _Channel;
            bool opened = false;
            try
            {
                using (_Channel.OpenedPhidget och = ch.getOpenedPhidget())
                {
                    opened = true;
                    if (och.ch.ChannelClass == ChannelClass.FirmwareUpgrade)
                        och.ch.RebootFirmwareUpgrade(1000);
                    else
                        och.ch.Reboot();
                }
            }
            catch (PhidgetException pe)
            {
                showPhidgetExceptionMessageBox("Error rebooting device", opened, pe);
            }
        }

        /// <summary>
        /// Lets the user edit the device label, prefilled with the current one, and writes it to
        /// the device through its first channel.
        /// </summary>
        private void setDeviceLabelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;

            SetLabelDialog ld = new SetLabelDialog();
            ld.Owner = this;
            ld.labelTxt.Text = selectedDeviceTableItem.label;
            if (ld.ShowDialog() == DialogResult.OK)
            {
                _Channel ch;
                ch = selectedDeviceTableItem.children[0] as _Channel; //pick any channel 
                bool opened = false;
                try
                {
                    using (_Channel.OpenedPhidget och = ch.getOpenedPhidget())
                    {
                        opened = true;
                        // The label is written, then read back from the device, so the tree shows
                        // what the device reports rather than the typed text.
                        och.ch.WriteDeviceLabel(ld.labelTxt.Text);
                        selectedDeviceTableItem.label = och.ch.DeviceLabel;
                    }
                    // The cached channel object also gets the typed label, after the opened
                    // channel has been released.
                    ch.phid.DeviceLabel = ld.labelTxt.Text;
                    // The item is passed to queueForUpdate and also added to itemsToUpdate; the
                    // Contains check keeps it from being listed twice.
                    queueForUpdate(selectedDeviceTableItem);
                    if (!itemsToUpdate.Contains(selectedDeviceTableItem))
                        itemsToUpdate.Add(selectedDeviceTableItem);
                }
                catch (PhidgetException pe)
                {
                    // Unsupported gets its own explanation; every other error code uses the
                    // generic Phidget message box.
                    if (pe.ErrorCode == ErrorCode.Unsupported)
                    {
                        MessageBox.Show(this, "Setting label unsupported. Some devices do not support labels, or do not support setting labels on Windows.",
                            "Unsupported", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    else
                        showPhidgetExceptionMessageBox("Error setting label", opened, pe);
                }
            }
        }

        /// <summary>
        /// Turns on power to the selected hub port, then rereads the power of every port on that
        /// hub to bring the tree up to date.
        /// </summary>
        private void enablePortPowerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;

            // A port's parent is the hub device, and its Hub-class channel carries the port
            // commands; without that channel nothing is sent.
            _Phidget ph = selectedDeviceTableItem.parent as _Phidget;
            _Phidget_ListItem cht = ph.children.Where(ch => ch is _Channel && ch.chClass == ChannelClass.Hub).FirstOrDefault();
            if (cht == null)
            {
                MessageBox.Show(this, "Couldn't find hub channel!", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            bool opened = false;
            try
            {
                using (_Channel.OpenedPhidget och = ((_Channel)cht).getOpenedPhidget())
                {
                    opened = true;
                    Hub ch = och.ch as Hub;
                    // The port is addressed by the selected item's index among the hub's ports.
                    ch.SetPortPower(selectedDeviceTableItem.index, true);
                    // Update sub items.
                    bool change = false;
                    // Each port's state is read back rather than assumed; only ports whose state
                    // differs from the tree are renamed and queued for the update.
                    foreach (_Phidget_ListItem sub in ph.children)
                    {
                        if (sub is _Port)
                        {
                            _Port vs = sub as _Port;
                            bool power;
                            try
                            {
                                power = ch.GetPortPower(sub.index);
                            }
                            catch
                            {
                                // If reading the selected port fails, it is taken as powered, the
                                // state just requested; other ports that fail to read keep their
                                // cached value.
                                if (sub.index == selectedDeviceTableItem.index)//returned error code - the device is disconnected
                                    power = true;
                                else
                                    power = vs.powered;
                            }
                            if (vs.powered != power)
                            {
                                
                                vs.powered = power;
                                vs.updateName();
                                change = true;
                                if (!itemsToUpdate.Contains(vs))
                                    itemsToUpdate.Add(vs);
                            }
                        }
                    }
                    // The tree is redrawn only when at least one port changed.
                    if (change)
                        scheduleTreeUpdate();
                }
            }
            catch (PhidgetException pe)
            {
                showPhidgetExceptionMessageBox("Error powering up hub port", opened, pe);
            }

        }

        /// <summary>
        /// Same steps as enabling power, but requests off and assumes off when the selected port
        /// cannot be read back.
        /// </summary>
        private void disablePortPowerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;

            _Phidget ph = selectedDeviceTableItem.parent as _Phidget;
            _Phidget_ListItem cht = ph.children.Where(ch => ch is _Channel && ch.chClass == ChannelClass.Hub).FirstOrDefault();
            if (cht == null)
            {
                MessageBox.Show(this, "Couldn't find hub channel!", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            bool opened = false;
            try
            {
                using (_Channel.OpenedPhidget och = ((_Channel)cht).getOpenedPhidget())
                {
                    opened = true;
                    Hub ch = och.ch as Hub;
                    ch.SetPortPower(selectedDeviceTableItem.index, false);
                    // Update sub items.
                    bool change = false;
                    foreach (_Phidget_ListItem sub in ph.children)
                    {
                        if (sub is _Port)
                        {
                            _Port vs = sub as _Port;
                            bool power;
                            try
                            {
                                power = ch.GetPortPower(sub.index);
                            }
                            catch
                            {
                                // Example: ports 0 and 1 read back, port 2 (the selected port)
                                // throws, so port 2 becomes unpowered and only ports whose value
                                // changed are renamed.
                                if (sub.index == selectedDeviceTableItem.index)//returned error code - the device is disconnected
                                    power = false;
                                else
                                    power = vs.powered;
                            }
                            if (vs.powered != power)
                            {
                                vs.powered = power;
                                vs.updateName();
                                change = true;
                                if (!itemsToUpdate.Contains(vs))
                                    itemsToUpdate.Add(vs);
                            }
                        }
                    }
                    if (change)
                        scheduleTreeUpdate();
                }
            }
            catch (PhidgetException pe)
            {
                showPhidgetExceptionMessageBox("Error powering down hub port", opened, pe);
            }
        }

        /// <summary>
        /// Turns AutoSetSpeed on for the selected port through the parent hub's Hub-class channel;
        /// the success box appears only after the channel block ends without an exception.
        /// </summary>
        private void enableAutoSetSpeedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;

            // Unlike the port power handlers, the parent is searched without casting it to
            // _Phidget.
            _Phidget_ListItem cht = selectedDeviceTableItem.parent.children.Where(ch => ch is _Channel && ch.chClass == ChannelClass.Hub).FirstOrDefault();
            if (cht == null)
            {
                MessageBox.Show(this, "Couldn't find hub channel!", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            bool opened = false;
            try
            {

                using (_Channel.OpenedPhidget och = ((_Channel)cht).getOpenedPhidget())
                {
                    opened = true;
                    Hub ch = och.ch as Hub;
                    ch.SetPortAutoSetSpeed(selectedDeviceTableItem.index, true);
                }
                MessageBox.Show(this, "This hub port AutoSetSpeed is now enabled.", "Success",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (PhidgetException pe)
            {
                showPhidgetExceptionMessageBox("Error enabling AutoSetSpeed", opened, pe);
            }
        }

        /// <summary>
        /// Counterpart of the handler above, turning AutoSetSpeed off for the selected port.
        /// </summary>
        private void disableAutoSetSpeedToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;
            _Phidget_ListItem cht = selectedDeviceTableItem.parent.children.Where(ch => ch is _Channel && ch.chClass == ChannelClass.Hub).FirstOrDefault();
            if (cht == null)
            {
                MessageBox.Show(this, "Couldn't find hub channel!", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            bool opened = false;
            try
            {

                using (_Channel.OpenedPhidget och = ((_Channel)cht).getOpenedPhidget())
                {
                    opened = true;
                    Hub ch = och.ch as Hub;
                    ch.SetPortAutoSetSpeed(selectedDeviceTableItem.index, false);
                }
                MessageBox.Show(this, "This hub port AutoSetSpeed is now disabled.", "Success",
                    MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (PhidgetException pe)
            {
                showPhidgetExceptionMessageBox("Error disabling AutoSetSpeed", opened, pe);
            }
        }

        /// <summary>
        /// Sets the firmware upgrade flag on the selected hub port so a VINT device plugged in
        /// there stays in firmware upgrade mode.
        /// </summary>
        private void enableFirmwareUpgradeModeToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;
            _Phidget_ListItem cht = selectedDeviceTableItem.parent.children.Where(ch => ch is _Channel && ch.chClass == ChannelClass.Hub).FirstOrDefault();
            if (cht == null)
            {
                MessageBox.Show(this, "Couldn't find hub channel!", "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            bool opened = false;
            try
            {

                using (_Channel.OpenedPhidget och = ((_Channel)cht).getOpenedPhidget())
                {
                    Hub ch = och.ch as Hub;
                    // The prompt is shown while the hub channel is already open, so cancelling
                    // still opens and releases the channel without sending anything.
                    opened = true;
                    if(MessageBox.Show(this, "This hub port will enter firmware upgrade mode - any VINT device plugged in within the next 5 seconds will remain in firmware upgrade mode."
                        + Environment.NewLine + Environment.NewLine +
                    "This can be used to force misbehaving VINT devices into firmware upgrade mode.", "Firmware Upgrade Mode",  MessageBoxButtons.OKCancel,
                        MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK)
                        ch.SetFirmwareUpgradeFlag(selectedDeviceTableItem.index, 5000);
                }
            }
            catch (PhidgetException pe)
            {
                showPhidgetExceptionMessageBox("Error enabling firmware upgrade mode", opened, pe);
            }
        }

        /// <summary>
        /// Launches the example program for the selected channel, or for a device's only channel. A
        /// device in firmware upgrade mode, a device with more than one child, and any other item
        /// do nothing.
        /// </summary>
        private void openSelectedChannelToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;

            if (selectedDeviceTableItem is _Channel)
            {
                try
                {
                    runExample(selectedDeviceTableItem as _Channel);
                }
                catch (Exception ex)
                {
                    MessageBox.Show(this, "Exception starting example: " + ex.Message);
                }
                return;
            }

            if ((selectedDeviceTableItem is _Phidget || selectedDeviceTableItem is _VINTDevice)
                && selectedDeviceTableItem.deviceInFirmwareUpgradeMode == false)
            {
                if (selectedDeviceTableItem.children.Count == 1 && selectedDeviceTableItem.children[0] is _Channel)
                {
                    try
                    {
                        runExample(selectedDeviceTableItem.children[0] as _Channel);
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, "Exception starting example: " + ex.Message);
                    }
                    return;
                }

            }

        }

        /// <summary>
        /// Toggles channel persistence for the selected channel, or for a device's only channel,
        /// using the same channel rule as the properties handler.
        /// </summary>
        private void enableChannelPersistenceToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Channel channel = null;
            if (selectedDeviceTableItem == null)
                return;
            if (selectedDeviceTableItem is _Channel)
            {
                channel = selectedDeviceTableItem as _Channel;
            }
            if (selectedDeviceTableItem is _Phidget || selectedDeviceTableItem is _VINTDevice)
            {
                if (selectedDeviceTableItem.children.Count == 1 && selectedDeviceTableItem.children[0] is _Channel)
                {
                    channel = selectedDeviceTableItem.children[0] as _Channel;
                }
            }
            if (channel == null)
                return;
            try
            {
                // The direction comes from the menu text set in setupDeviceMenus, not from reading
                // the channel, and both entries' texts are flipped so they stay in step.
                if (enableChannelPersistenceToolStripMenuItem.Text == "Disable Channel Persistence")
                {
                    channel.phid.ChannelPersistence = false;
                    enableChannelPersistenceToolStripMenuItem.Text = "Enable Channel Persistence";
                    enableChannelPersistenceToolStripMenuItem1.Text = "Enable Channel Persistence";
                }
                else
                {
                    channel.phid.ChannelPersistence = true;
                    enableChannelPersistenceToolStripMenuItem.Text = "Disable Channel Persistence";
                    enableChannelPersistenceToolStripMenuItem1.Text = "Disable Channel Persistence";
                }
            }
            catch (PhidgetException ex)
            {
                MessageBox.Show(this, "Error enabling channel persistence: " + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
            }
        }

        /// <summary>
        /// Sends a password for the selected remote computer's server; the computer is read from
        /// devicesTable.SelectedObject rather than from selectedDeviceTableItem.
        /// </summary>
        private void enterPasswordToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (devicesTable.SelectedObject == null)
                return;
            if (!(devicesTable.SelectedObject is _Computer))
                return;
            _Computer comp = devicesTable.SelectedObject as _Computer;

            PasswordDialog pd = new PasswordDialog();
            pd.Owner = this;
            if (pd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The password is registered against the server's unique name, not its display
                    // name.
                    Phidget22.Net.SetServerPassword(comp.serverUniqueName, pd.passTxt.Text);
                }
                catch (PhidgetException ex)
                {
                    MessageBox.Show(this, "Error setting password: " + ex.Message, "Error",
                        MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                }
            }
        }

        /// <summary>
        /// Opens the example program on the first channel of the computer's MeshDongle child with
        /// serialNumber 2, the same child setupDeviceMenus tests for.
        /// </summary>
        private void showServerClientsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (devicesTable.SelectedObject == null)
                return;
            if (!(devicesTable.SelectedObject is _Computer))
                return;

            _Computer comp = devicesTable.SelectedObject as _Computer;
            //If there's a server connection fired up, enable it
            foreach (_Phidget_ListItem vint in comp.children)
            {
                if (vint.devClass == DeviceClass.MeshDongle && vint.serialNumber == 2)
                {
                    try
                    {
                        _Channel ch = vint.children[0] as _Channel;
                        runExample(ch);
                        // Both success and failure return at the first matching child, so at most
                        // one example is started.
                        return;
                    }
                    catch (Exception ex)
                    {
                        MessageBox.Show(this, "Exception starting example: " + ex.Message);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Lets the user pick a VINT communication speed, applies it, then checks that the device
        /// actually runs at that speed.
        /// </summary>
        private void setVINTSpeedToolStripMenuItem1_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;
            _Channel ch = selectedDeviceTableItem.children[0] as _Channel;
            bool opened = false;
            try
            {
                using (_Channel.OpenedPhidget och = ch.getOpenedPhidget())
                {
                    opened = true;
                    // The dialog receives the opened channel, and the speed is written while the
                    // channel is still open.
                    setVintSpeedDialog spd = new setVintSpeedDialog(och.ch);
                    spd.Owner = this;
                    if (spd.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        och.ch.HubPortSpeed = spd.vintSpeed;

                        // The one-second pause comes before the speed is read back, so the device
                        // can settle at the new rate before it is checked.
                        Thread.Sleep(1000);

                        int actualSpeed;
                        actualSpeed = och.ch.HubPortSpeed;
                        // A requested vintSpeed of 0 skips the comparison and goes straight to the
                        // success message. Otherwise, for example, requesting 100000 and reading
                        // back 50000 shows the failure text and returns.
                        if (spd.vintSpeed != actualSpeed && spd.vintSpeed != 0)
                        {
                            String txt = "The SetSpeed command was sent successfully, but the device was not able to establish communications at that speed. " +
                                Environment.NewLine + Environment.NewLine +
                                "This usually indicates that the selected speed is not reliable over the connected cable. " +
                                Environment.NewLine + Environment.NewLine +
                                "Unplug and reconnect the VINT device to reestablish comms, then choose a lower speed or choose Auto.";
                            MessageBox.Show(this, txt, "Failure",
                                                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                        // The speed shown is read back again, formatted with group separators by
                        // the current culture, for example "100,000" in en-US.
                        MessageBox.Show(this, "This device is now communicating at " + och.ch.HubPortSpeed.ToString("N0") + " bps.", "Success",
                                                   MessageBoxButtons.OK, MessageBoxIcon.Information);

                    }
                }
            }
            catch (PhidgetException pe)
            {
                showPhidgetExceptionMessageBox("Error setting hub port speed", opened, pe);
            }
        }

        /// <summary>
        /// Opens a properties window for the selected channel, or for a device's only channel;
        /// other selections return without opening anything.
        /// </summary>
        private void channelPropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _Channel channel = null;
            if (selectedDeviceTableItem == null)
                return;
            if (selectedDeviceTableItem is _Channel)
            {
                channel = selectedDeviceTableItem as _Channel;
            }
            if (selectedDeviceTableItem is _Phidget || selectedDeviceTableItem is _VINTDevice)
            {
                if (selectedDeviceTableItem.children.Count == 1 && selectedDeviceTableItem.children[0] is _Channel)
                {
                    channel = selectedDeviceTableItem.children[0] as _Channel;
                }
            }
            if (channel == null)
                return;
            try
            {
                // The properties window is modeless and stays tied to this form.
                PropertyViewer pv = new PropertyViewer(channel.phid);
                pv.Show(this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error showing properties: " + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
