/*
 * Keeps two things in step with the UI: the network server's config file and a device tree fed by
 * a Phidget Manager. Each settings control reloads the server config, changes one key and rewrites
 * the whole file, while the dictionaries grid creates, edits and deletes one .dpc file per
 * dictionary and mirrors them in dictionaryConfigs. Manager attach and detach events add or prune
 * nodes in attachedPhidgets and queue refresh and expand/collapse work in itemsToUpdate and
 * itemsToExpandCollapse. updateTreeTimer applies that queued work in one pass and then stops until
 * the next event restarts it.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Net.Sockets;
using System.Runtime.ConstrainedExecution;
using System.Security.Cryptography;
using System.Security.Principal;
using System.Windows.Forms.DataVisualization.Charting;
using BrightIdeasSoftware;
using Microsoft.WindowsAPICodePack.Dialogs;
using Microsoft.Win32;
using Phidget22.Events;
using Phidget22.ExampleUtils;
using System.Runtime.Remoting.Messaging;
using System.ServiceProcess;
using Phidget22;
namespace zenviBex
{
    public partial class Form1 : Form, IMessageFilter
    {
        #region Misc Settings

        private void webserverEnabledChk_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                // Reloading before Set keeps keys changed on disk since the last load, because the
                // file is rewritten in full right after. FileMode.Create truncates it, so the
                // rendered text replaces the old content. Any failure is swallowed, so the
                // checkbox can disagree with the file.
                networkServerConfig.Reload();
                networkServerConfig.Set("phidget.www.enabled", webserverEnabledChk.Checked);
                using (StreamWriter sw = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
                {
                    sw.Write(networkServerConfig.RenderPC());
                }

                // The link always takes the port box's text as typed, so it points at whatever
                // port was last entered.
                webserverLink.Text = "http://localhost:" + webserverPortBox.Text;
                webserverLink.Visible = webserverEnabledChk.Checked;
            }
            catch
            {
            }
        }

        private void webserverPortBox_TextChanged(object sender, EventArgs e)
        {
            try
            {
                int port;
                // Each keystroke saves the port. A non-numeric entry shows a message and leaves
                // the file unchanged; an empty box, as while a new port is typed, is left alone.
                // No range check is done, so values such as 0 or 70000 are saved as given.
                if (webserverPortBox.Text.Length == 0)
                    return;
                // Example: "8080" saves 8080, while "80a" shows the message and writes nothing.
                if (!Int32.TryParse(webserverPortBox.Text, out port))
                {
                    MessageBox.Show(this, "Port must be a number", "Format Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                    return;
                }
                // Same reload, set and full rewrite as the other settings handlers, with the
                // parsed integer as the value.
                networkServerConfig.Reload();
                networkServerConfig.Set("phidget.www.network.ipv4.port", port);
                using (StreamWriter sw = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
                {
                    sw.Write(networkServerConfig.RenderPC());
                }

                webserverLink.Text = "http://localhost:" + webserverPortBox.Text;
                webserverLink.Visible = webserverEnabledChk.Checked;
            }
            catch
            {
            }
        }

        private void nsPublishChk_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                networkServerConfig.Reload();
                networkServerConfig.Set("phidget.network.publish.enabled", nsPublishChk.Checked);
                using (StreamWriter sw = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
                {
                    sw.Write(networkServerConfig.RenderPC());
                }
            }
            catch
            {
            }
        }

        private void nsLogLevelCmb_SelectedIndexChanged(object sender, EventArgs e)
        {
            try
            {
                // The handler returns when no config object has been loaded yet.
                if (networkServerConfig == null) return;
                networkServerConfig.Reload();
                // The stored level is the lowercased description of the selected LogLevel value.
                networkServerConfig.Set("phidget.logging.level", ((LogLevel)nsLogLevelCmb.SelectedValue).GetDescription().ToLower(), false);
                using (StreamWriter sw = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
                {
                    sw.Write(networkServerConfig.RenderPC());
                }
            }
            catch
            {
            }
        }

        private void webserverLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            Program.Open(webserverLink.Text);
        }

        private void wsDocrootTxt_TextChanged(object sender, EventArgs e)
        {
            try
            {
                networkServerConfig.Reload();
                networkServerConfig.Set("phidget.www.docroot", wsDocrootTxt.Text.Replace('\\', '/'), false);
                using (StreamWriter sw = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
                {
                    sw.Write(networkServerConfig.RenderPC());
                }
            }
            catch
            {
            }
        }

        private void docrootBrowseBtn_Click(object sender, EventArgs e)
        {
            CommonOpenFileDialog d = new CommonOpenFileDialog();
            // The stored forward slashes are turned back into backslashes for the dialog's
            // starting folder.
            d.InitialDirectory = wsDocrootTxt.Text.Replace('/', '\\');
            d.IsFolderPicker = true;
            if (d.ShowDialog() == CommonFileDialogResult.Ok)
            {
                // Setting Text raises wsDocrootTxt_TextChanged, which is what saves the chosen
                // folder to the config.
                wsDocrootTxt.Text = d.FileName.Replace('\\', '/');
            }
        }

        private void dictEnableChk_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                networkServerConfig.Reload();
                networkServerConfig.Set("phidget.feature.dictionary.enabled", dictEnableChk.Checked);
                using (StreamWriter sw = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
                {
                    sw.Write(networkServerConfig.RenderPC());
                }

                // The dictionaries grid is shown only while the feature is enabled.
                dictionariesTable.Visible = dictEnableChk.Checked;
            }
            catch
            {
            }
        }

        private void nsMonitoringControlDictChk_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                networkServerConfig.Reload();
                networkServerConfig.Set("phidget.feature.control.enabled", nsMonitoringControlDictChk.Checked);
                using (StreamWriter sw = new StreamWriter(new FileStream(networkServerConfigFile.FullName, FileMode.Create)))
                {
                    sw.Write(networkServerConfig.RenderPC());
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// A row counts as holding a dictionary only when its hidden object cell holds a Pconf. New
        /// rows and the placeholder row return false with dict set to null.
        /// </summary>
        private bool getDict(DataGridViewRow row, out Pconf dict)
        {
            dict = null;
            if (row.Cells[dictObjectColumn.Index].Value == null) return false;
            if (!(row.Cells[dictObjectColumn.Index].Value is Pconf)) return false;
            dict = row.Cells[dictObjectColumn.Index].Value as Pconf;
            return true;
        }

        /// <summary>
        /// Picks one more than the highest known serial, starting from 999. With no dictionaries it
        /// gives 1000, and with serials 1000 and 1005 it gives 1006. A dictionary without
        /// dictionary.sn reads as -1 and never wins.
        /// </summary>
        private int getNextDictionarySerial()
        {
            int maxSerial = 999;
            foreach (Pconf d in dictionaryConfigs)
            {
                int serial = d.Get("dictionary.sn", -1);
                if (serial > maxSerial) maxSerial = serial;
            }
            return ++maxSerial;
        }

        private void dictionariesTable_UserAddedRow(object sender, DataGridViewRowEventArgs e)
        {
        }

        private void dictionariesTable_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // The row above the DataGridView's trailing new-row placeholder is taken as the
                // one just entered. With only the placeholder present the index is -1, and a row
                // that already has its dictionary was only edited (label or enabled): nothing is
                // created.
                int row = dictionariesTable.Rows.Count - 2; //last row seems off - since its entire purpose was to add a row..
                Pconf existing;
                if (row < 0 || getDict(dictionariesTable.Rows[row], out existing))
                    return;

                // The typed serial is used when it parses. An empty or unparsable cell leaves 0,
                // which selects the next free serial, and that serial is written back into the
                // cell.
                int serial = 0;
                if (dictionariesTable.Rows[row].Cells[dictSerialColumn.Index].Value != null)
                    Int32.TryParse(dictionariesTable.Rows[row].Cells[dictSerialColumn.Index].Value.ToString(), out serial);

                if (serial == 0)
                {
                    serial = getNextDictionarySerial();
                    dictionariesTable.Rows[row].Cells[dictSerialColumn.Index].Value = serial;
                }

                // The file is named by serial under the common application data folder, so serial
                // 1000 becomes Phidgets\dictionary.d\1000.dpc there.
                FileInfo newDict = new FileInfo(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + "\\Phidgets\\dictionary.d\\" + serial.ToString() + ".dpc");

                // An existing file for this serial raises an exception, which the catch below
                // shows as "Error adding dictionary" without creating anything.
                while (newDict.Exists)
                    throw new Exception("Dictionary file for this serial number already exists");

                // A new dictionary starts with its serial, an empty label and enabled false, and
                // is written to disk before it joins dictionaryConfigs.
                Pconf d = new Pconf(newDict, Pconf.PconfType.Dictionary);
                d.Set("dictionary.sn", serial);
                d.Set("dictionary.label", "", false);
                d.Set("dictionary.enabled", false);
                using (StreamWriter sw = new StreamWriter(new FileStream(newDict.FullName, FileMode.Create)))
                {
                    sw.Write(d.RenderPC());
                }

                dictionaryConfigs.Add(d);

                // The object cell is filled before the enabled cell. Once the enabled change
                // raises CellValueChanged, getDict finds the dictionary and that handler saves the
                // value through the new file.
                dictionariesTable.Rows[row].Cells[dictObjectColumn.Index].Value = d;
                dictionariesTable.Rows[row].Cells[dictEnabledColumn.Index].Value = true;
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error adding dictionary: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dictionariesTable_CellContentClick(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                // Only the config button column of a row that already has a dictionary opens the
                // properties dialog.
                if (e.RowIndex < 0 || e.RowIndex >= dictionariesTable.Rows.Count) return;
                Pconf d;
                if (!getDict(dictionariesTable.Rows[e.RowIndex], out d)) return;

                if (e.ColumnIndex != dictConfigBtn.Index) return;

                // The dialog edits a fresh copy loaded from the file, not the Pconf stored in the
                // row.
                Pconf p = new Pconf(Pconf.PconfType.Dictionary);
                try
                {
                    p.Load(d.File, Pconf.PconfType.Dictionary, true); //lock it to ensure we don't do this concurrently with the server

                    DictionaryProperties dp = new DictionaryProperties(p);
                    dp.Owner = this;

                    // OK renders the locked copy back through RenderPCLocked. Cancel calls Unlock,
                    // so the lock taken by Load is released either way.
                    if (dp.ShowDialog() == DialogResult.OK)
                        Pconf.RenderPCLocked(ref p);
                    else
                        Pconf.Unlock(ref p);
                }
                catch (Exception ex)
                {
                    // A failure while the copy is open is unlocked before being rethrown to the
                    // outer catch that shows the message.
                    try { Pconf.Unlock(ref p); } catch { }
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error modifying dictionary: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void dictionariesTable_UserDeletingRow(object sender, DataGridViewRowCancelEventArgs e)
        {
            Pconf d;
            // Rows without a dictionary, such as a new unsaved row, are deleted with nothing else
            // to do.
            if (!getDict(e.Row, out d)) return;
            try
            {
                // The file is deleted before the list entry. If deletion fails, the row deletion
                // is cancelled, so the row, its file and dictionaryConfigs stay together.
                d.File.Delete();
                dictionaryConfigs.Remove(d);
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error deleting dictionary: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                e.Cancel = true;
            }
        }

        // Raises UserDeletingRow for the rows the Delete key is about to remove; a cancelled row is
        // deselected, so it stays.
        private void dictionariesTable_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode != Keys.Delete)
                return;
            // The selection is copied first because deselecting a cancelled row changes
            // SelectedRows while the loop runs.
            foreach (DataGridViewRow row in dictionariesTable.SelectedRows.Cast<DataGridViewRow>().ToList())
            {
                DataGridViewRowCancelEventArgs deleting = new DataGridViewRowCancelEventArgs(row);
                dictionariesTable_UserDeletingRow(dictionariesTable, deleting);
                if (deleting.Cancel)
                    row.Selected = false;
            }
        }

        private void dictionariesTable_CellValidating(object sender, DataGridViewCellValidatingEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= dictionariesTable.Rows.Count) return;

            // Only the serial column is validated. An empty entry passes with no checks.
            if (e.ColumnIndex == dictSerialColumn.Index)
            {
                Pconf d;
                getDict(dictionariesTable.Rows[e.RowIndex], out d);
                
                // Commas are stripped before parsing, so "1,234" is accepted as 1234. Values below
                // 1000 and serials already used by another dictionary cancel the edit and keep the
                // cell in edit mode.
                int serial = -1;
                if (e.FormattedValue.ToString().Length > 0)
                {
                    if (!Int32.TryParse(e.FormattedValue.ToString().Replace(",",""), out serial))
                    {
                        e.Cancel = true;
                        MessageBox.Show(this, "Serial Number must be a number", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    if(serial < 1000)
                    {
                        e.Cancel = true;
                        MessageBox.Show(this, "Serial Number must be >= 1000", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }

                    foreach (Pconf d2 in dictionaryConfigs)
                    {
                        // The row's own dictionary is skipped, so re-entering its current serial
                        // is not treated as a duplicate. For a new row d is null and every
                        // dictionary is compared.
                        if (d2.Equals(d))
                            continue;
                        if (d2.Get("dictionary.sn", -1) == serial)
                        {
                            e.Cancel = true;
                            MessageBox.Show(this, "Serial Number must be unique", "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            return;
                        }
                    }
                }
            }
        }

        private void dictionariesTable_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {
            if (e.RowIndex < 0 || e.RowIndex >= dictionariesTable.Rows.Count) return;
            Pconf d;
            // The serial of a row that already has its dictionary cannot be edited, because its
            // file was named after that serial when it was created.
            if (e.ColumnIndex == dictSerialColumn.Index && getDict(dictionariesTable.Rows[e.RowIndex], out d))
                e.Cancel = true;
        }

        private void dictionariesTable_CellFormatting(object sender, DataGridViewCellFormattingEventArgs e)
        {
            // Group separators are removed from the display, so a stored value shown as "1,234" is
            // displayed as 1234.
            if (e.ColumnIndex == dictSerialColumn.Index && e.Value != null)
            {
                int serial;
                if (Int32.TryParse(e.Value.ToString().Replace(",", ""), out serial)) //remove comma's inserted by default
                    e.Value = serial;
            }
        }

        private void dictionariesTable_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            try
            {
                if (e.RowIndex < 0 || e.RowIndex >= dictionariesTable.Rows.Count) return;

                // Changes to the hidden object column are ignored, and so is every column except
                // enabled and label.
                if (e.ColumnIndex == dictObjectColumn.Index) return;

                if (e.ColumnIndex != dictEnabledColumn.Index && e.ColumnIndex != dictLabelColumn.Index) return;

                Pconf d;
                if (!getDict(dictionariesTable.Rows[e.RowIndex], out d)) return;

                //use a separate object to make the edits, we only update the actual one once we are sure the ineditable copy can be rendered
                Pconf p = new Pconf(Pconf.PconfType.Dictionary);
                try
                {
                    p.Load(d.File, Pconf.PconfType.Dictionary, true); //lock it to ensure we don't do this concurrently with the server

                    // Only the value of the column that changed is written, read from the cell.
                    // The enabled cell is cast to bool and the label is taken as text.
                    if (e.ColumnIndex == dictEnabledColumn.Index)
                        p.Set("dictionary.enabled", (bool)dictionariesTable.Rows[e.RowIndex].Cells[dictEnabledColumn.Index].Value);

                    if (e.ColumnIndex == dictLabelColumn.Index)
                        p.Set("dictionary.label", dictionariesTable.Rows[e.RowIndex].Cells[dictLabelColumn.Index].Value.ToString(), false);

                    Pconf.RenderPCLocked(ref p);

                    // The in-memory dictionary gets the same value only after RenderPCLocked
                    // returned without throwing.
                    if (e.ColumnIndex == dictEnabledColumn.Index)
                        d.Set("dictionary.enabled", (bool)dictionariesTable.Rows[e.RowIndex].Cells[dictEnabledColumn.Index].Value);

                    if (e.ColumnIndex == dictLabelColumn.Index)
                        d.Set("dictionary.label", dictionariesTable.Rows[e.RowIndex].Cells[dictLabelColumn.Index].Value.ToString(), false);
                }
                catch (Exception ex)
                {
                    // Any failure unlocks the file copy and reaches the outer catch, which reports
                    // it. The row keeps the new value while the stored Pconf keeps the old one.
                    try { Pconf.Unlock(ref p); } catch { }
                    throw ex;
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(this, "Error updating dictionary: " + ex.Message, "Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #endregion Misc Settings

        private void devicesTable_ColumnVisibilityChanged(object sender, ColumnVisibilityChangedEventArgs e)
        {
            // Only the label and SKU columns are remembered. Both flags are stored together, and
            // they are written to disk only when okToSaveSettings is true.
            if (e.Column != labelColumn && e.Column != skuColumn)
                return;

            Properties.Settings.Default.labelColumnVisible = labelColumn.IsVisible;
            Properties.Settings.Default.skuColumnVisible = skuColumn.IsVisible;

            if (okToSaveSettings)
                Properties.Settings.Default.Save();
        }

        private void Form1_FormClosed(object sender, FormClosedEventArgs e)
        {
            // The service status and Bonjour threads are aborted when still running, before
            // settings are saved and the manager is shut down.
            if (getServiceStatusThread != null && getServiceStatusThread.IsAlive)
                getServiceStatusThread.Abort();

            if (bonjourSBCs != null && bonjourSBCs.IsAlive)
                bonjourSBCs.Abort();

            try
            {
                Properties.Settings.Default.labelColumnVisible = labelColumn.IsVisible;
                Properties.Settings.Default.skuColumnVisible = skuColumn.IsVisible;
                if (okToSaveSettings)
                    Properties.Settings.Default.Save();
            }
            catch { }

            Application.DoEvents(); //allow updateStatus to be processed so it doesn't keep the program running even after we close

            try
            {
                // Handlers are removed before the manager closes, so no attach or detach event
                // reaches the form while it is being torn down.
                Net.ServerAdded -= PhidgetNet_ServerAdded;
                Net.ServerChanged -= PhidgetNet_ServerChanged;
                Net.ServerRemoved -= PhidgetNet_ServerRemoved;

                if (man != null)
                {
                    man.Attach -= man_Attach;
                    man.Detach -= man_Detach;
                    // Queued messages are pumped once more before Close. The manager is then set
                    // to null so a second close pass skips it.
                    Application.DoEvents();
                    man.Close();
                    man = null;
                }

            }
            catch (PhidgetException ex)
            {
                // A Phidget error on close is reported and still ends the application. Every other
                // path also reaches Application.Exit below.
                MessageBox.Show("Error on Close: " + ex.ErrorCode + ": (" + ex.Description + ")");
                Application.Exit();
            }
            catch (Exception ex)
            {
                unexpectedExceptionHandler(ex);
            }

            Application.Exit();
        }

        #region Manager Attach/Detach

        /// <summary>
        /// Counts depth-first through every level of the tree, so a hub device and a device on one
        /// of its ports are both counted when flagged.
        /// </summary>
        private void firmwareUpgradeCount(ref int cnt, List<_Phidget_ListItem> list)
        {
            foreach (_Phidget_ListItem c in list)
            {
                if (c.children != null)
                {
                    firmwareUpgradeCount(ref cnt, c.children);
                }
                if (c.firmwareUpgradeAvailable)
                {
                    cnt++;
                }
            }
        }

        /// <summary>
        /// Works down from the top. It first resolves the parent chain recursively, then looks for
        /// the item among that parent's children. A missing link at any level gives null.
        /// </summary>
        private void findChannelRecursive(Phidget item, out _Phidget_ListItem itemReturn, List<_Phidget_ListItem> list)
        {
            itemReturn = null;

            if (item.Parent != null)
            {
                _Phidget_ListItem parent;
                findChannelRecursive(item.Parent, out parent, list);

                if (parent == null)
                    return;

                // A VINT device under a non-VINT parent hangs under an intermediate _Port node,
                // matched by the device's HubPort index, rather than directly under its hub.
                if (parent.devClass != DeviceClass.VINT && item.DeviceClass == DeviceClass.VINT)
                    parent = parent.children.Where(hp => hp is _Port && hp.index == item.HubPort).FirstOrDefault();

                if (parent == null)
                    return;

                itemReturn = parent.children.Where(p => p.Equals(item)).FirstOrDefault();
            }
            else
            {
                //top level object
                _Computer comp = (_Computer)list.Where(c => c.Equals(item)).FirstOrDefault();

                if (comp == null)
                    return;

                itemReturn = comp.children.Where(p => p.Equals(item)).FirstOrDefault();
            }
        }

        private void removeChannelFromList(Phidget phid, TreeListView treeView, List<_Phidget_ListItem> list)
        {
            try
            {
                _Phidget_ListItem item;

                findChannelRecursive(phid, out item, list);

                if (item != null)
                {
                    // Climbs from the removed node, removing each childless node from its parent
                    // until it reaches the top or a node that still has children. Each removed
                    // node is also dropped from the pending refresh and expand/collapse queues, so
                    // the timer never acts on it.
                    while (item.parent != null && item.children.Count == 0)
                    {
                        _Phidget_ListItem parent = item.parent;
                        parent.removeChild(item);

                        if (itemsToUpdate.Contains(item))
                            itemsToUpdate.Remove(item);

                        foreach (var i in itemsToExpandCollapse.Where(i => i.Value.Equals(item)).ToList())
                            itemsToExpandCollapse.Remove(i);

                        if (parent is _Port && !item.hubDevice) //if a phidget from the hub is attached, when it's detached, we want to collapse the tree
                            queueExpandCollapse(ExpandCollapse.Collapse, parent);

                        item = parent;
                    }
                    // The top-level node is removed from list and tree only when it is childless
                    // and is either local or a remote computer flagged mdnsDetached. Otherwise it
                    // is queued for a refresh.
                    if (item.children.Count == 0 && (!item.IsRemote || ((_Computer)item).mdnsDetached)) //don't remove remote channels yet.. on timeout, or udpate the tree.. otherwise ip address and mac-address are blank
                    {
                        if (itemsToUpdate.Contains(item))
                            itemsToUpdate.Remove(item);
                        list.Remove(item);
                        treeView.RemoveObject(item);
                    }
                    else
                    {
                        if (!itemsToUpdate.Contains(item))
                            itemsToUpdate.Add(item);
                    }
                }
            }
            catch (PhidgetException)   //getting the serial number failed - so the device isn't really attached.  Don't show it.
            {
                return;
            }
            catch (Exception ex)
            {
                unexpectedExceptionHandler(ex);
            }
        }

        private void man_Detach(object sender, ManagerDetachEventArgs e)
        {
            // The tree is changed right away, while the visible refresh waits for the timer.
            removeChannelFromList(e.Channel, devicesTable, attachedPhidgets);

            if (e.Channel.IsRemote)
                Log.WriteLine(LogLevel.Debug, "ControlPanel", "Remote Channel Removed: " + e.Channel.ServerPeerName);

            //if firmware upgrades are no longer available .. update label
            int cnt = 0;
            firmwareUpgradeCount(ref cnt, attachedPhidgets);
            // The firmware label is hidden only when no upgrades remain and the first tab is
            // selected.
            if (cnt == 0 && tabControl1.SelectedIndex == 0 && firmwareUpgradeAvailableLabel.Visible)
                firmwareUpgradeAvailableLabel.Visible = false;

            scheduleTreeUpdate();
        }

        /// <summary>
        /// Starting the timer only when it is stopped folds a burst of attach and detach events
        /// into a single tree refresh on the next tick.
        /// </summary>
        private void scheduleTreeUpdate()
        {
            if (!updateTreeTimer.Enabled)
                updateTreeTimer.Start();
        }

        private enum ExpandCollapse { Expand, Collapse };

        /// <summary>
        /// Scans back from the newest entry for the latest action on this same node, compared by
        /// reference. If that action matches, nothing is added. If it differs, the new action is
        /// appended. Queue [Expand A] plus Collapse A gives [Expand A, Collapse A], and a further
        /// Collapse A is dropped.
        /// </summary>
        private void queueExpandCollapse(ExpandCollapse action, _Phidget_ListItem item)
        {
            for (LinkedListNode<KeyValuePair<ExpandCollapse, _Phidget_ListItem>> itemNode = itemsToExpandCollapse.Last; itemNode != null; itemNode = itemNode.Previous)
            {
                if (itemNode.Value.Value == item)
                {
                    if (itemNode.Value.Key == action)
                        return;
                    //if new action is different, we should insert the new one after
                    break;
                }
            }
            itemsToExpandCollapse.AddLast(new KeyValuePair<ExpandCollapse, _Phidget_ListItem>(action, item));
        }

        private void queueForUpdate(_Phidget_ListItem item)
        {
            // Nodes are queued for expansion only when shouldExpandByDefault says so, and nothing
            // is queued otherwise.
            if (item.shouldExpandByDefault())
                queueExpandCollapse(ExpandCollapse.Expand, item);
        }

        /// <summary>
        /// Builds or finds every ancestor before the item itself, creating missing nodes at each
        /// level, so the returned node is always linked into the tree. Unlike findChannelRecursive,
        /// it never returns null unless an exception occurs.
        /// </summary>
        private void addChannelRecursive(Phidget item, TreeListView treeView, out _Phidget_ListItem itemReturn, List<_Phidget_ListItem> list)
        {
            _Phidget_ListItem newItem;

            if (item.Parent != null)
            {
                _Phidget_ListItem parent;
                addChannelRecursive(item.Parent, treeView, out parent, list);

                if(parent.devClass != DeviceClass.VINT && item.DeviceClass == DeviceClass.VINT)
                {
                    _Port p = (_Port)parent.children.Where(hp => hp is _Port && hp.index == item.HubPort).FirstOrDefault();
                    if(p == null)
                    {
                        // A missing port node is created on first use. Its parent is then queued
                        // so it can expand to show the port.
                        p = new _Port(item, parent);
                        parent.addChild(p);
                        queueForUpdate(parent);
                    }
                    parent = p;
                }

                newItem = parent.children.Where(p => p.Equals(item)).FirstOrDefault();

                if (newItem == null)
                {
                    newItem = _Phidget_ListItem.create(item);
                    newItem.parent = parent;
                    parent.addChild(newItem);
                    queueForUpdate(parent);
                }

                itemReturn = newItem;
            }
            else
            {
                //top level object..computer, or locally attached device
                _Computer comp = (_Computer)list.Where(c => c.Equals(item)).FirstOrDefault();

                // A new top-level computer goes both into the backing list and into the tree view,
                // which is then re-sorted by name.
                if (comp == null)
                {
                    comp = new _Computer(item);
                    list.Add(comp);
                    treeView.AddObject(comp);
                    treeView.Sort(nameColumn);
                }
                else if (item.IsRemote)
                {
                    //it might have changed
                    comp.updateAddress(item.ServerPeerName);
                }

                newItem = comp.children.Where(p => p.Equals(item)).FirstOrDefault();

                if (newItem == null)
                {
                    newItem = _Phidget_ListItem.create(item);
                    newItem.parent = comp;
                    comp.addChild(newItem);
                }

                // The top-level node is always queued for refresh, which lets a changed remote
                // address or new child show on the next tick.
                queueForUpdate(comp);

                if (!itemsToUpdate.Contains(comp))
                    itemsToUpdate.Add(comp);

                itemReturn = newItem;
            }
        }

        private void addChannelToList(Phidget phid, TreeListView treeView, List<_Phidget_ListItem> list)
        {
            try
            {
                _Phidget_ListItem item;
                addChannelRecursive(phid, treeView, out item, list);
            }
            catch (PhidgetException)   //getting the serial number failed - so the device isn't really attached.  Don't show it.
            {
                return;
            }
            catch (Exception ex)
            {
                unexpectedExceptionHandler(ex);
            }
        }

        private void man_Attach(object sender, ManagerAttachEventArgs e)
        {
            if (e.Channel.IsRemote)
                Log.WriteLine(LogLevel.Debug, "ControlPanel", "Remote Channel Added: " + e.Channel.ServerPeerName);

            addChannelToList(e.Channel, devicesTable, attachedPhidgets);

            //if we had firmware updates available before .. update the label
            int cnt = 0;
            firmwareUpgradeCount(ref cnt, attachedPhidgets);
            // The label is shown only when the first tab is selected and at least one upgrade is
            // found after this attach.
            if (cnt != 0 && tabControl1.SelectedIndex == 0 && !firmwareUpgradeAvailableLabel.Visible)
                firmwareUpgradeAvailableLabel.Visible = true;

            scheduleTreeUpdate();
        }

        #endregion

        #region Only One Update Tree Thread

        private void updateTreeTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                Log.WriteLine(LogLevel.Debug, "ControlPanel", "Updating tree..");
                // Nodes queued since the last tick are redrawn first, then expand and collapse
                // actions run in the order they were queued. A failure on one node is ignored and
                // the rest still run.
                devicesTable.RefreshObjects(itemsToUpdate);
                while (itemsToExpandCollapse.Count > 0)
                {
                    KeyValuePair<ExpandCollapse, _Phidget_ListItem> item = itemsToExpandCollapse.First.Value;
                    itemsToExpandCollapse.RemoveFirst();
                    if (item.Key == ExpandCollapse.Expand)
                    {
                        try
                        {
                            devicesTable.Expand(item.Value);
                        }
                        catch { }
                    }
                    if (item.Key == ExpandCollapse.Collapse)
                    {
                        try
                        {
                            devicesTable.Collapse(item.Value);
                        }
                        catch { }
                    }
                }
            }
            catch
            {
            }
            finally
            {
                // Clearing the refresh list and stopping the timer in finally means each tick
                // handles a batch once, even after an error, and scheduleTreeUpdate restarts the
                // timer for the next event.
                itemsToUpdate.Clear();
                updateTreeTimer.Stop();
            }
        }

        #endregion

    }

}
