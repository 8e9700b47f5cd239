/*
 * Event handlers and helpers for the main form: opening a property viewer for the selected device,
 * polling hub port power and mode on the local computer, adding a network server, and running the
 * SBC table. The SBC table marks out-of-date firmware, shows host details and opens either an
 * upgrade dialog or the board's web page. Port polling shares itemsToUpdate with the tree refresh,
 * queueing changed ports before calling scheduleTreeUpdate. The SBC handlers read hub5000downloads
 * and hub5000latestversion, so upgrade marking depends on those being filled first.
 */
using zenviBex.Properties;
using Phidget22;
using Phidget22.Events;
using System;
using System.Threading;
using System.Windows.Forms;
using System.Linq;
using System.ServiceProcess;
using System.Drawing.Design;
using Newtonsoft.Json;

namespace zenviBex
{
    public partial class Form1 : Form, IMessageFilter
    {
        /// <summary>
        /// Only _Phidget and _VINTDevice rows carry a device. With no selection or any other row
        /// kind the method returns without opening a viewer. If both type tests matched, the
        /// _VINTDevice device would win because it is checked second.
        /// </summary>
        void devicePropertiesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (selectedDeviceTableItem == null)
                return;

            Phidget device = null;
            if (selectedDeviceTableItem is _Phidget)
                device = (selectedDeviceTableItem as _Phidget).device;

            if (selectedDeviceTableItem is _VINTDevice)
                device = (selectedDeviceTableItem as _VINTDevice).device;

            if (device == null)
                return;

            try
            {
                // The viewer is modeless and owned by this form. A failure in construction or Show
                // is reported in an error box instead of propagating.
                PropertyViewer f = new PropertyViewer(device);
                f.Show(this);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error showing properties: " + ex.Message, "Error",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        void showPhidgetExceptionMessageBox(string errmsg, bool opened, PhidgetException ex)
        {
            // Only a timeout on a device not yet opened gets the informational "Timed out" box.
            // Every other error, including a timeout after opening, is shown as a warning. Both
            // boxes append ex.Detail.
            if (!opened && ex.ErrorCode == ErrorCode.Timeout)
                MessageBox.Show(this, errmsg + Environment.NewLine + "Timed out opening device" + Environment.NewLine + Environment.NewLine + ex.Detail, "Timout", MessageBoxButtons.OK, MessageBoxIcon.Information);
            else
                MessageBox.Show(this, errmsg + Environment.NewLine + Environment.NewLine + ex.Detail, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
        }

        private void updatePortInfoTimer_Tick(object sender, EventArgs e)
        {
            // Only the local, non-remote computer entry is polled. Its children are devices, and
            // their children are ports; only _Port entries are examined.
            _Phidget_ListItem localhost = attachedPhidgets.Where(c => c is _Computer && !c.IsRemote).FirstOrDefault();
            if (localhost == null)
                return;

            bool updated = false;
            foreach (_Phidget_ListItem child in localhost.children)
            {
                foreach (_Phidget_ListItem port in child.children)
                {
                    if (port is _Port)
                    {
                        _Port p = port as _Port;

                        // Once a port has answered UnknownValue, it is skipped on every later
                        // tick.
                        if (p.portInfoUnsupported)
                            continue;

                        bool? powered = null;
                        HubPortMode? portMode = null;

                        try
                        {
                            // The Hub channel is looked up among the port's siblings. If it is
                            // missing or not attached, both values stay null and the port keeps
                            // its current state.
                            _Phidget_ListItem hubphid = p.parent.children.Where(ch => ch is _Channel && ch.chClass == ChannelClass.Hub).FirstOrDefault();
                            if (hubphid != null)
                            {
                                Hub hub = (Hub)((_Channel)hubphid).phid;
                                if (hub.Attached)
                                {
                                    powered = hub.GetPortPower(p.index);
                                    portMode = hub.GetPortMode(p.index);
                                }
                            }


                        }
                        catch (PhidgetException ex)
                        {
                            // UnknownValue permanently marks the port unsupported. Any other
                            // failure leaves both values null, so the port is simply retried on
                            // the next tick.
                            if (ex.ErrorCode == ErrorCode.UnknownValue)
                            {
                                p.portInfoUnsupported = true;
                            }
                        }
                        catch
                        {
                        }

                        // A port whose power and mode both changed is renamed twice but queued
                        // once, because of the Contains check. For example, power going from false
                        // to true with an unchanged mode gives one rename and one queue entry.
                        if (powered != null && p.powered != powered.Value)
                        {
                            p.powered = powered.Value;
                            p.updateName();
                            updated = true;

                            if (!itemsToUpdate.Contains(p))
                                itemsToUpdate.Add(p);
                        }

                        if (portMode != null && p.portMode != portMode.Value)
                        {
                            p.portMode = portMode.Value;
                            p.updateName();
                            updated = true;

                            if (!itemsToUpdate.Contains(p))
                                itemsToUpdate.Add(p);
                        }
                    }
                }
            }

            // A tree redraw is scheduled at most once per tick, and only when some port changed.
            if (updated)
                scheduleTreeUpdate();
        }

        void addServerToolStripMenuItem_Click(object sender, EventArgs e)
        {
            AddServerDialog f = new AddServerDialog();
            f.Owner = this;
            if (f.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                try
                {
                    // The dialog's text fields go straight to Net.AddServer. Library errors are
                    // reported as a warning.
                    Net.AddServer(f.serverNameTxt.Text, f.addressTxt.Text, int.Parse(f.portTxt.Text), f.passTxt.Text, 0);
                }
                catch (PhidgetException ex)
                {
                    MessageBox.Show(this, "Error adding server: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
        }

        /// <summary>
        /// These values are compared with each SBC's firmware in
        /// refreshNetworkPhidgetFirmwareUpgrades. The double-click handler passes
        /// hub5000downloads.latest to the upgrade dialog.
        /// </summary>
        PhidgetDownloads.PhidgetDownloadVersionInfo hub5000downloads;
        Version hub5000latestversion;
        Thread bonjourSBCs;

        /// <summary>
        /// Marks the SBCs whose firmware is older than the latest HUB5000 download. Until the
        /// downloads are known no SBC is marked.
        /// </summary>
        void refreshNetworkPhidgetFirmwareUpgrades()
        {
            // The flag is recomputed for every SBC on each call, so it also clears when an SBC has
            // become current.
            foreach (_PhidgetSBC_ListItem sbc in attachedPhidgetSBCs)
                sbc.hasFirmwareUpgrade = sbc.firmwareOlderThan(hub5000latestversion);
        }

        private void sbcTable_FormatCell(object sender, BrightIdeasSoftware.FormatCellEventArgs e)
        {
            // Only cells in the MAC address column get the font from GetSBCMonoFont; other columns
            // keep the table's font.
            if (e.Column == sbcMacAddressColumn)
                e.SubItem.Font = GetSBCMonoFont();
        }

        private void sbcTable_SelectedIndexChanged(object sender, EventArgs e)
        {
            _PhidgetSBC_ListItem sbc = sbcTable.SelectedObject as _PhidgetSBC_ListItem;
            // Both labels are set to empty text when nothing, or a non-SBC object, is selected.
            SBCHostLabel.Text = (sbc != null) ? sbc.hostname : "";
            SBCIPLabel.Text = (sbc != null) ? sbc.addr : "";
        }

        /// <summary>
        /// An out-of-date SBC gets the upgrade dialog, any other its web interface.
        /// </summary>
        private void sbcTable_MouseDoubleClick(object sender, MouseEventArgs e)
        {
            // The handler acts on the current selection, not on the row under the pointer, and
            // does nothing when no SBC is selected.
            _PhidgetSBC_ListItem sbc = sbcTable.SelectedObject as _PhidgetSBC_ListItem;
            if (sbc == null)
                return;
            try
            {
                if (sbc.hasFirmwareUpgrade)
                {
                    NetworkPhidgetUpgrade f = new NetworkPhidgetUpgrade(sbc, hub5000downloads.latest);
                    f.ShowDialog(this);
                }
                else
                    Program.Open("http://" + sbc.addr + "/index.html");
            }
            catch (Exception ex)
            {
                // Errors from either the upgrade dialog or the page opening end here, named by
                // sbc.deviceName.
                MessageBox.Show(this, "Error opening " + sbc.deviceName + ": " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
        }

        private void linkLabel1_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                // Any failure to open the link text is swallowed.
                Program.Open(bonjourLink.Text);
            }
            catch
            {
            }
        }

        private void updatesToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The dialog receives this form and is shown modally with this form as owner.
            Updates ud = new Updates(this);
            ud.Owner = this;
            ud.ShowDialog();
        }

        /// <summary>
        /// Opens the example for the channel's class in a thread of its own. The monitoring/control
        /// dictionary of a server opens the list of its connections.
        /// </summary>
        void runExample(_Channel ch)
        {
            Form example;
            // controlDict is checked before the channel's object type, so a server dictionary
            // always opens ServerConnections.
            if (ch.controlDict)
                example = new ServerConnections(ch);
            else if (ch.phid is MotorVelocityController)
                example = new MotorVelocityController_Example.Form1((MotorVelocityController)ch.phid);
            else
            {
                // For any other class the message names ch.chClass, and no example form is
                // created.
                MessageBox.Show(this, "There is no example for " + ch.chClass + " channels in this program.", "Open Channel", MessageBoxButtons.OK, MessageBoxIcon.Information);
                return;
            }
            example.RunInNewThread(true);
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // components is disposed only on the managed path (disposing true) and only when
            // present; base disposal runs in either case.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
    }
}
