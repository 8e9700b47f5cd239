using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Drawing;
using System.IO;
using BrightIdeasSoftware;
using System.Linq;
using Microsoft.Win32;
using System.Net.NetworkInformation;
using zenviBex.Properties;
using System.ServiceProcess;
using Phidget22;
using Phidget22.Events;
using System.Windows.Forms.DataVisualization.Charting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.ComponentModel;
using System.Runtime.Serialization.Formatters;
using System.Security.Cryptography;
using Microsoft.WindowsAPICodePack.Dialogs;

namespace zenviBex
{
	public partial class Form1 : Form, IMessageFilter
	{
		/// <summary>
		/// Builds every control with layout suspended until the end. The network server settings
		/// controls start disabled, and the form opens minimized with its tray icon showing.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle2 = new System.Windows.Forms.DataGridViewCellStyle();
			this.notifyIcon1 = new System.Windows.Forms.NotifyIcon(this.components);
			this.toolbarMenu = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.exitToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.networkserviceTab = new System.Windows.Forms.TabPage();
			this.networkServiceSettingsGroup = new System.Windows.Forms.GroupBox();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.dictionariesTable = new System.Windows.Forms.DataGridView();
			this.dictLabelColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dictSerialColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dictEnabledColumn = new System.Windows.Forms.DataGridViewCheckBoxColumn();
			this.dictConfigBtn = new System.Windows.Forms.DataGridViewButtonColumn();
			this.dictObjectColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.panel3 = new System.Windows.Forms.Panel();
			this.dictEnableChk = new System.Windows.Forms.CheckBox();
			this.nsMonitoringControlDictChk = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.docrootBrowseBtn = new System.Windows.Forms.Button();
			this.label8 = new System.Windows.Forms.Label();
			this.wsDocrootTxt = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.webserverLink = new System.Windows.Forms.LinkLabel();
			this.webserverEnabledChk = new System.Windows.Forms.CheckBox();
			this.webserverPortBox = new System.Windows.Forms.TextBox();
			this.label7 = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.nsPublishChk = new System.Windows.Forms.CheckBox();
			this.label2 = new System.Windows.Forms.Label();
			this.nsLogLevelCmb = new System.Windows.Forms.ComboBox();
			this.phidgetServerEnabledChk = new System.Windows.Forms.CheckBox();
			this.label3 = new System.Windows.Forms.Label();
			this.portBox = new System.Windows.Forms.TextBox();
			this.label5 = new System.Windows.Forms.Label();
			this.passBox = new System.Windows.Forms.TextBox();
			this.label4 = new System.Windows.Forms.Label();
			this.idBox = new zenviBex.WaterMarkTextBox();
			this.panel1 = new System.Windows.Forms.Panel();
			this.label1 = new System.Windows.Forms.Label();
			this.startupType = new System.Windows.Forms.ComboBox();
			this.panel2 = new System.Windows.Forms.Panel();
			this.restartButton = new System.Windows.Forms.Button();
			this.startStopButton = new System.Windows.Forms.Button();
			this.getAdminRightsButton = new System.Windows.Forms.Button();
			this.devicesTab = new System.Windows.Forms.TabPage();
			this.devicesTable = new BrightIdeasSoftware.TreeListView();
			this.nameColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.skuColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.labelColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.serialNumberColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.channelColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.versionColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.sbcTab = new System.Windows.Forms.TabPage();
			this.bonjourPanel = new System.Windows.Forms.Panel();
			this.bonjourLink = new System.Windows.Forms.LinkLabel();
			this.noBonjourLabel = new System.Windows.Forms.Label();
			this.sbcTable = new BrightIdeasSoftware.ObjectListView();
			this.sbcDeviceColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.sbcHostnameColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.sbcMacAddressColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.sbcVersionColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.sbcFirmwareColumn = ((BrightIdeasSoftware.OLVColumn)(new BrightIdeasSoftware.OLVColumn()));
			this.panel4 = new System.Windows.Forms.Panel();
			this.label16 = new System.Windows.Forms.Label();
			this.SBCHostLabel = new System.Windows.Forms.Label();
			this.SBCIPLabel = new System.Windows.Forms.Label();
			this.label17 = new System.Windows.Forms.Label();
			this.menuStrip1 = new System.Windows.Forms.MenuStrip();
			this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.optionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.addServerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem2 = new System.Windows.Forms.ToolStripSeparator();
			this.exitToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.deviceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.portToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.channelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.serverToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.helpToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.updatesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem3 = new System.Windows.Forms.ToolStripSeparator();
			this.phidgetWebsiteToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.phidgetForumsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.phidgetSupportToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.phidgetContactsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem1 = new System.Windows.Forms.ToolStripSeparator();
			this.openLogsFolderToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem7 = new System.Windows.Forms.ToolStripSeparator();
			this.aboutPhidgetControlPanelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deviceMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.upgradeFirmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.downgradeFirmwareToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.flashDeviceFirmwareFromFileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.enterExitFirmwareUpgradeModeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.rebootToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem5 = new System.Windows.Forms.ToolStripSeparator();
			this.setDeviceLabelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.deviceCalibrateMagnetometerToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.setVINTSpeedToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.devicePropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.channelPropertiesToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.enableChannelPersistenceToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.portMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.enablePortPowerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.disablePortPowerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem4 = new System.Windows.Forms.ToolStripSeparator();
			this.enableAutoSetSpeedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.disableAutoSetSpeedToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem6 = new System.Windows.Forms.ToolStripSeparator();
			this.enableFirmwareUpgradeModeToolStripMenuItem1 = new System.Windows.Forms.ToolStripMenuItem();
			this.channelMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.openSelectedChannelToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.channelCalibrateMagnetometerToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.channelPropertiesToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.enableChannelPersistenceToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.serverMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
			this.enterPasswordToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.showServerClientsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.statusStrip1 = new System.Windows.Forms.StatusStrip();
			this.toolStripStatusLbl = new System.Windows.Forms.ToolStripStatusLabel();
			this.toolStripServiceStatus = new System.Windows.Forms.ToolStripStatusLabel();
			this.firmwareUpgradeAvailableLabel = new System.Windows.Forms.ToolStripStatusLabel();
			this.productHelpDropDown = new System.Windows.Forms.ToolStripDropDownButton();
			this.updateTreeTimer = new System.Windows.Forms.Timer(this.components);
			this.openFirmwareDialog = new System.Windows.Forms.OpenFileDialog();
			this.internalBuildLbl = new System.Windows.Forms.Label();
			this.updatePortInfoTimer = new System.Windows.Forms.Timer(this.components);
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.toolbarMenu.SuspendLayout();
			this.networkserviceTab.SuspendLayout();
			this.networkServiceSettingsGroup.SuspendLayout();
			this.groupBox3.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dictionariesTable)).BeginInit();
			this.panel3.SuspendLayout();
			this.groupBox2.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.panel1.SuspendLayout();
			this.panel2.SuspendLayout();
			this.devicesTab.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.devicesTable)).BeginInit();
			this.tabControl1.SuspendLayout();
			this.sbcTab.SuspendLayout();
			this.bonjourPanel.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.sbcTable)).BeginInit();
			this.panel4.SuspendLayout();
			this.menuStrip1.SuspendLayout();
			this.deviceMenuStrip.SuspendLayout();
			this.portMenuStrip.SuspendLayout();
			this.channelMenuStrip.SuspendLayout();
			this.serverMenuStrip.SuspendLayout();
			this.statusStrip1.SuspendLayout();
			this.SuspendLayout();
			// 
			// notifyIcon1
			// 
			this.notifyIcon1.ContextMenuStrip = this.toolbarMenu;
			this.notifyIcon1.Icon = ((System.Drawing.Icon)(resources.GetObject("notifyIcon1.Icon")));
			this.notifyIcon1.Text = "ZenviBex";
			this.notifyIcon1.Visible = true;
			this.notifyIcon1.DoubleClick += new System.EventHandler(this.notifyIcon1_DoubleClick);
			// 
			// toolbarMenu
			// 
			this.toolbarMenu.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.exitToolStripMenuItem});
			this.toolbarMenu.Name = "contextMenuStrip1";
			this.toolbarMenu.Size = new System.Drawing.Size(93, 26);
			// 
			// exitToolStripMenuItem
			// 
			this.exitToolStripMenuItem.Name = "exitToolStripMenuItem";
			this.exitToolStripMenuItem.Size = new System.Drawing.Size(92, 22);
			this.exitToolStripMenuItem.Text = "Exit";
			this.exitToolStripMenuItem.Click += new System.EventHandler(this.exitToolStripMenuItem_Click);
			// 
			// networkserviceTab
			// 
			this.networkserviceTab.BackColor = System.Drawing.SystemColors.Window;
			this.networkserviceTab.Controls.Add(this.networkServiceSettingsGroup);
			this.networkserviceTab.Controls.Add(this.panel2);
			this.networkserviceTab.Location = new System.Drawing.Point(4, 22);
			this.networkserviceTab.Name = "networkserviceTab";
			this.networkserviceTab.Padding = new System.Windows.Forms.Padding(3);
			this.networkserviceTab.Size = new System.Drawing.Size(484, 498);
			this.networkserviceTab.TabIndex = 2;
			this.networkserviceTab.Text = "Network Server";
			// 
			// networkServiceSettingsGroup
			// 
			this.networkServiceSettingsGroup.Controls.Add(this.groupBox3);
			this.networkServiceSettingsGroup.Controls.Add(this.groupBox2);
			this.networkServiceSettingsGroup.Controls.Add(this.groupBox1);
			this.networkServiceSettingsGroup.Controls.Add(this.panel1);
			this.networkServiceSettingsGroup.Dock = System.Windows.Forms.DockStyle.Fill;
			this.networkServiceSettingsGroup.Location = new System.Drawing.Point(3, 3);
			this.networkServiceSettingsGroup.Name = "networkServiceSettingsGroup";
			this.networkServiceSettingsGroup.Size = new System.Drawing.Size(478, 462);
			this.networkServiceSettingsGroup.TabIndex = 41;
			this.networkServiceSettingsGroup.TabStop = false;
			this.networkServiceSettingsGroup.Text = "Settings";
			// 
			// groupBox3
			// 
			this.groupBox3.Controls.Add(this.dictionariesTable);
			this.groupBox3.Controls.Add(this.panel3);
			this.groupBox3.Dock = System.Windows.Forms.DockStyle.Fill;
			this.groupBox3.Location = new System.Drawing.Point(3, 236);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(472, 223);
			this.groupBox3.TabIndex = 2;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "Dictionaries";
			// 
			// dictionariesTable
			// 
			this.dictionariesTable.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dictionariesTable.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.dictLabelColumn,
            this.dictSerialColumn,
            this.dictEnabledColumn,
            this.dictConfigBtn,
            this.dictObjectColumn});
			this.dictionariesTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.dictionariesTable.Enabled = false;
			this.dictionariesTable.Location = new System.Drawing.Point(3, 43);
			this.dictionariesTable.Name = "dictionariesTable";
			this.dictionariesTable.Size = new System.Drawing.Size(466, 177);
			this.dictionariesTable.TabIndex = 2;
			this.dictionariesTable.CellBeginEdit += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.dictionariesTable_CellBeginEdit);
			this.dictionariesTable.CellContentClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dictionariesTable_CellContentClick);
			this.dictionariesTable.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dictionariesTable_CellEndEdit);
			this.dictionariesTable.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dictionariesTable_CellFormatting);
			this.dictionariesTable.CellValidating += new System.Windows.Forms.DataGridViewCellValidatingEventHandler(this.dictionariesTable_CellValidating);
			this.dictionariesTable.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dictionariesTable_CellValueChanged);
			this.dictionariesTable.UserAddedRow += new System.Windows.Forms.DataGridViewRowEventHandler(this.dictionariesTable_UserAddedRow);
			this.dictionariesTable.UserDeletingRow += new System.Windows.Forms.DataGridViewRowCancelEventHandler(this.dictionariesTable_UserDeletingRow);
			// 
			// dictLabelColumn
			// 
			this.dictLabelColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dictLabelColumn.HeaderText = "Label";
			this.dictLabelColumn.Name = "dictLabelColumn";
			// 
			// dictSerialColumn
			// 
			this.dictSerialColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			dataGridViewCellStyle1.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle1.Format = "N0";
			dataGridViewCellStyle1.NullValue = null;
			this.dictSerialColumn.DefaultCellStyle = dataGridViewCellStyle1;
			this.dictSerialColumn.HeaderText = "Serial #";
			this.dictSerialColumn.Name = "dictSerialColumn";
			this.dictSerialColumn.Width = 68;
			// 
			// dictEnabledColumn
			// 
			this.dictEnabledColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dictEnabledColumn.HeaderText = "Enabled";
			this.dictEnabledColumn.Name = "dictEnabledColumn";
			this.dictEnabledColumn.Width = 52;
			// 
			// dictConfigBtn
			// 
			this.dictConfigBtn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			this.dictConfigBtn.HeaderText = "";
			this.dictConfigBtn.Name = "dictConfigBtn";
			this.dictConfigBtn.Text = "Config...";
			this.dictConfigBtn.UseColumnTextForButtonValue = true;
			this.dictConfigBtn.Width = 21;
			// 
			// dictObjectColumn
			// 
			this.dictObjectColumn.HeaderText = "obj";
			this.dictObjectColumn.Name = "dictObjectColumn";
			this.dictObjectColumn.Visible = false;
			// 
			// panel3
			// 
			this.panel3.Controls.Add(this.dictEnableChk);
			this.panel3.Controls.Add(this.nsMonitoringControlDictChk);
			this.panel3.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel3.Location = new System.Drawing.Point(3, 16);
			this.panel3.Name = "panel3";
			this.panel3.Size = new System.Drawing.Size(466, 27);
			this.panel3.TabIndex = 3;
			// 
			// dictEnableChk
			// 
			this.dictEnableChk.AutoSize = true;
			this.dictEnableChk.Enabled = false;
			this.dictEnableChk.Location = new System.Drawing.Point(3, 3);
			this.dictEnableChk.Name = "dictEnableChk";
			this.dictEnableChk.Size = new System.Drawing.Size(142, 17);
			this.dictEnableChk.TabIndex = 0;
			this.dictEnableChk.Text = "Enable User Dictionaries";
			this.dictEnableChk.UseVisualStyleBackColor = true;
			this.dictEnableChk.CheckedChanged += new System.EventHandler(this.dictEnableChk_CheckedChanged);
			// 
			// nsMonitoringControlDictChk
			// 
			this.nsMonitoringControlDictChk.AutoSize = true;
			this.nsMonitoringControlDictChk.Enabled = false;
			this.nsMonitoringControlDictChk.Location = new System.Drawing.Point(176, 3);
			this.nsMonitoringControlDictChk.Name = "nsMonitoringControlDictChk";
			this.nsMonitoringControlDictChk.Size = new System.Drawing.Size(198, 17);
			this.nsMonitoringControlDictChk.TabIndex = 1;
			this.nsMonitoringControlDictChk.Text = "Enable Monitoring/control Dictionary";
			this.nsMonitoringControlDictChk.UseVisualStyleBackColor = true;
			this.nsMonitoringControlDictChk.CheckedChanged += new System.EventHandler(this.nsMonitoringControlDictChk_CheckedChanged);
			// 
			// groupBox2
			// 
			this.groupBox2.Controls.Add(this.docrootBrowseBtn);
			this.groupBox2.Controls.Add(this.label8);
			this.groupBox2.Controls.Add(this.wsDocrootTxt);
			this.groupBox2.Controls.Add(this.label6);
			this.groupBox2.Controls.Add(this.webserverLink);
			this.groupBox2.Controls.Add(this.webserverEnabledChk);
			this.groupBox2.Controls.Add(this.webserverPortBox);
			this.groupBox2.Controls.Add(this.label7);
			this.groupBox2.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox2.Location = new System.Drawing.Point(3, 151);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(472, 85);
			this.groupBox2.TabIndex = 1;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "Webserver";
			// 
			// docrootBrowseBtn
			// 
			this.docrootBrowseBtn.Enabled = false;
			this.docrootBrowseBtn.Location = new System.Drawing.Point(390, 38);
			this.docrootBrowseBtn.Name = "docrootBrowseBtn";
			this.docrootBrowseBtn.Size = new System.Drawing.Size(75, 23);
			this.docrootBrowseBtn.TabIndex = 7;
			this.docrootBrowseBtn.Text = "Browse...";
			this.docrootBrowseBtn.UseVisualStyleBackColor = true;
			this.docrootBrowseBtn.Click += new System.EventHandler(this.docrootBrowseBtn_Click);
			// 
			// label8
			// 
			this.label8.AutoSize = true;
			this.label8.Location = new System.Drawing.Point(81, 63);
			this.label8.Name = "label8";
			this.label8.Size = new System.Drawing.Size(265, 13);
			this.label8.TabIndex = 6;
			this.label8.Text = "Note: Webserver is required for JavaScript API support";
			// 
			// wsDocrootTxt
			// 
			this.wsDocrootTxt.Enabled = false;
			this.wsDocrootTxt.Location = new System.Drawing.Point(84, 40);
			this.wsDocrootTxt.Name = "wsDocrootTxt";
			this.wsDocrootTxt.Size = new System.Drawing.Size(300, 20);
			this.wsDocrootTxt.TabIndex = 5;
			this.wsDocrootTxt.TextChanged += new System.EventHandler(this.wsDocrootTxt_TextChanged);
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(30, 43);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(48, 13);
			this.label6.TabIndex = 4;
			this.label6.Text = "Docroot:";
			// 
			// webserverLink
			// 
			this.webserverLink.AutoSize = true;
			this.webserverLink.Location = new System.Drawing.Point(166, 19);
			this.webserverLink.Name = "webserverLink";
			this.webserverLink.Size = new System.Drawing.Size(107, 13);
			this.webserverLink.TabIndex = 1;
			this.webserverLink.TabStop = true;
			this.webserverLink.Text = "http://localhost:8080";
			this.webserverLink.Visible = false;
			this.webserverLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.webserverLink_LinkClicked);
			// 
			// webserverEnabledChk
			// 
			this.webserverEnabledChk.AutoSize = true;
			this.webserverEnabledChk.Enabled = false;
			this.webserverEnabledChk.Location = new System.Drawing.Point(84, 18);
			this.webserverEnabledChk.Name = "webserverEnabledChk";
			this.webserverEnabledChk.Size = new System.Drawing.Size(65, 17);
			this.webserverEnabledChk.TabIndex = 0;
			this.webserverEnabledChk.Text = "Enabled";
			this.webserverEnabledChk.UseVisualStyleBackColor = true;
			this.webserverEnabledChk.CheckedChanged += new System.EventHandler(this.webserverEnabledChk_CheckedChanged);
			// 
			// webserverPortBox
			// 
			this.webserverPortBox.Enabled = false;
			this.webserverPortBox.Location = new System.Drawing.Point(390, 16);
			this.webserverPortBox.Name = "webserverPortBox";
			this.webserverPortBox.Size = new System.Drawing.Size(75, 20);
			this.webserverPortBox.TabIndex = 3;
			this.webserverPortBox.TextChanged += new System.EventHandler(this.webserverPortBox_TextChanged);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(355, 19);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(29, 13);
			this.label7.TabIndex = 2;
			this.label7.Text = "Port:";
			// 
			// groupBox1
			// 
			this.groupBox1.Controls.Add(this.nsPublishChk);
			this.groupBox1.Controls.Add(this.label2);
			this.groupBox1.Controls.Add(this.nsLogLevelCmb);
			this.groupBox1.Controls.Add(this.phidgetServerEnabledChk);
			this.groupBox1.Controls.Add(this.label3);
			this.groupBox1.Controls.Add(this.portBox);
			this.groupBox1.Controls.Add(this.label5);
			this.groupBox1.Controls.Add(this.passBox);
			this.groupBox1.Controls.Add(this.label4);
			this.groupBox1.Controls.Add(this.idBox);
			this.groupBox1.Dock = System.Windows.Forms.DockStyle.Top;
			this.groupBox1.Location = new System.Drawing.Point(3, 53);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(472, 98);
			this.groupBox1.TabIndex = 0;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Phidget Server";
			// 
			// nsPublishChk
			// 
			this.nsPublishChk.AutoSize = true;
			this.nsPublishChk.Enabled = false;
			this.nsPublishChk.Location = new System.Drawing.Point(169, 18);
			this.nsPublishChk.Name = "nsPublishChk";
			this.nsPublishChk.Size = new System.Drawing.Size(60, 17);
			this.nsPublishChk.TabIndex = 1;
			this.nsPublishChk.Text = "Publish";
			this.nsPublishChk.UseVisualStyleBackColor = true;
			this.nsPublishChk.CheckedChanged += new System.EventHandler(this.nsPublishChk_CheckedChanged);
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(327, 19);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(57, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Log Level:";
			// 
			// nsLogLevelCmb
			// 
			this.nsLogLevelCmb.DisplayMember = "Value";
			this.nsLogLevelCmb.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.nsLogLevelCmb.Enabled = false;
			this.nsLogLevelCmb.FormattingEnabled = true;
			this.nsLogLevelCmb.Location = new System.Drawing.Point(390, 16);
			this.nsLogLevelCmb.Name = "nsLogLevelCmb";
			this.nsLogLevelCmb.Size = new System.Drawing.Size(75, 21);
			this.nsLogLevelCmb.TabIndex = 3;
			this.nsLogLevelCmb.ValueMember = "Key";
			this.nsLogLevelCmb.SelectedIndexChanged += new System.EventHandler(this.nsLogLevelCmb_SelectedIndexChanged);
			// 
			// phidgetServerEnabledChk
			// 
			this.phidgetServerEnabledChk.AutoSize = true;
			this.phidgetServerEnabledChk.Enabled = false;
			this.phidgetServerEnabledChk.Location = new System.Drawing.Point(84, 18);
			this.phidgetServerEnabledChk.Name = "phidgetServerEnabledChk";
			this.phidgetServerEnabledChk.Size = new System.Drawing.Size(65, 17);
			this.phidgetServerEnabledChk.TabIndex = 0;
			this.phidgetServerEnabledChk.Text = "Enabled";
			this.phidgetServerEnabledChk.UseVisualStyleBackColor = true;
			this.phidgetServerEnabledChk.CheckedChanged += new System.EventHandler(this.phidgetServerEnabledChk_CheckedChanged);
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(6, 44);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(72, 13);
			this.label3.TabIndex = 4;
			this.label3.Text = "Server Name:";
			// 
			// portBox
			// 
			this.portBox.Enabled = false;
			this.portBox.Location = new System.Drawing.Point(390, 41);
			this.portBox.Name = "portBox";
			this.portBox.Size = new System.Drawing.Size(75, 20);
			this.portBox.TabIndex = 8;
			this.portBox.TextChanged += new System.EventHandler(this.portBox_TextChanged);
			// 
			// label5
			// 
			this.label5.AutoSize = true;
			this.label5.Location = new System.Drawing.Point(355, 44);
			this.label5.Name = "label5";
			this.label5.Size = new System.Drawing.Size(29, 13);
			this.label5.TabIndex = 7;
			this.label5.Text = "Port:";
			// 
			// passBox
			// 
			this.passBox.Enabled = false;
			this.passBox.Location = new System.Drawing.Point(84, 67);
			this.passBox.Name = "passBox";
			this.passBox.Size = new System.Drawing.Size(231, 20);
			this.passBox.TabIndex = 0;
			this.passBox.TextChanged += new System.EventHandler(this.passBox_TextChanged);
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(22, 70);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(56, 13);
			this.label4.TabIndex = 9;
			this.label4.Text = "Password:";
			// 
			// idBox
			// 
			this.idBox.Enabled = false;
			this.idBox.Location = new System.Drawing.Point(84, 41);
			this.idBox.Name = "idBox";
			this.idBox.Size = new System.Drawing.Size(231, 20);
			this.idBox.TabIndex = 6;
			this.idBox.WaterMarkColor = System.Drawing.Color.Gray;
			this.idBox.WaterMarkText = "Water Mark";
			this.idBox.TextChanged += new System.EventHandler(this.idBox_TextChanged);
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.label1);
			this.panel1.Controls.Add(this.startupType);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Top;
			this.panel1.Location = new System.Drawing.Point(3, 16);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(472, 37);
			this.panel1.TabIndex = 3;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(4, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(71, 13);
			this.label1.TabIndex = 32;
			this.label1.Text = "Startup Type:";
			// 
			// startupType
			// 
			this.startupType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.startupType.Enabled = false;
			this.startupType.FormattingEnabled = true;
			this.startupType.Items.AddRange(new object[] {
            "Automatic",
            "Manual",
            "Disabled"});
			this.startupType.Location = new System.Drawing.Point(84, 7);
			this.startupType.Name = "startupType";
			this.startupType.Size = new System.Drawing.Size(231, 21);
			this.startupType.TabIndex = 0;
			this.startupType.SelectedIndexChanged += new System.EventHandler(this.startupType_SelectedIndexChanged);
			// 
			// panel2
			// 
			this.panel2.Controls.Add(this.restartButton);
			this.panel2.Controls.Add(this.startStopButton);
			this.panel2.Controls.Add(this.getAdminRightsButton);
			this.panel2.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel2.Location = new System.Drawing.Point(3, 465);
			this.panel2.Name = "panel2";
			this.panel2.Size = new System.Drawing.Size(478, 30);
			this.panel2.TabIndex = 7;
			// 
			// restartButton
			// 
			this.restartButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.restartButton.Location = new System.Drawing.Point(400, 4);
			this.restartButton.Name = "restartButton";
			this.restartButton.Size = new System.Drawing.Size(75, 23);
			this.restartButton.TabIndex = 2;
			this.restartButton.Text = "Restart";
			this.restartButton.Click += new System.EventHandler(this.restartButton_Click);
			// 
			// startStopButton
			// 
			this.startStopButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.startStopButton.Location = new System.Drawing.Point(321, 4);
			this.startStopButton.Name = "startStopButton";
			this.startStopButton.Size = new System.Drawing.Size(73, 23);
			this.startStopButton.TabIndex = 1;
			this.startStopButton.Text = "Start";
			this.startStopButton.Click += new System.EventHandler(this.startButton_Click);
			// 
			// getAdminRightsButton
			// 
			this.getAdminRightsButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.getAdminRightsButton.Location = new System.Drawing.Point(3, 4);
			this.getAdminRightsButton.Name = "getAdminRightsButton";
			this.getAdminRightsButton.Size = new System.Drawing.Size(110, 23);
			this.getAdminRightsButton.TabIndex = 0;
			this.getAdminRightsButton.Text = "Make Changes";
			this.getAdminRightsButton.UseVisualStyleBackColor = true;
			this.getAdminRightsButton.Click += new System.EventHandler(this.getAdminRightsButton_Click);
			// 
			// devicesTab
			// 
			this.devicesTab.BackColor = System.Drawing.Color.Transparent;
			this.devicesTab.Controls.Add(this.devicesTable);
			this.devicesTab.Location = new System.Drawing.Point(4, 22);
			this.devicesTab.Name = "devicesTab";
			this.devicesTab.Padding = new System.Windows.Forms.Padding(3);
			this.devicesTab.Size = new System.Drawing.Size(484, 498);
			this.devicesTab.TabIndex = 0;
			this.devicesTab.Text = "Phidgets";
			this.devicesTab.UseVisualStyleBackColor = true;
			// 
			// devicesTable
			// 
			this.devicesTable.AllColumns.Add(this.nameColumn);
			this.devicesTable.AllColumns.Add(this.skuColumn);
			this.devicesTable.AllColumns.Add(this.labelColumn);
			this.devicesTable.AllColumns.Add(this.serialNumberColumn);
			this.devicesTable.AllColumns.Add(this.channelColumn);
			this.devicesTable.AllColumns.Add(this.versionColumn);
			this.devicesTable.AllowColumnReorder = true;
			this.devicesTable.AlternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
			this.devicesTable.CellEditUseWholeCell = false;
			this.devicesTable.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.nameColumn,
            this.skuColumn,
            this.labelColumn,
            this.serialNumberColumn,
            this.channelColumn,
            this.versionColumn});
			this.devicesTable.Cursor = System.Windows.Forms.Cursors.Default;
			this.devicesTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.devicesTable.EmptyListMsg = "No Phidgets Detected";
			this.devicesTable.EmptyListMsgFont = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.devicesTable.FullRowSelect = true;
			this.devicesTable.GridLines = true;
			this.devicesTable.HideSelection = false;
			this.devicesTable.Location = new System.Drawing.Point(3, 3);
			this.devicesTable.MultiSelect = false;
			this.devicesTable.Name = "devicesTable";
			this.devicesTable.RevealAfterExpand = false;
			this.devicesTable.SelectColumnsOnRightClickBehaviour = BrightIdeasSoftware.ObjectListView.ColumnSelectBehaviour.Submenu;
			this.devicesTable.ShowFilterMenuOnRightClick = false;
			this.devicesTable.ShowGroups = false;
			this.devicesTable.ShowImagesOnSubItems = true;
			this.devicesTable.Size = new System.Drawing.Size(478, 492);
			this.devicesTable.Sorting = System.Windows.Forms.SortOrder.Ascending;
			this.devicesTable.TabIndex = 23;
			this.devicesTable.UseAlternatingBackColors = true;
			this.devicesTable.UseCompatibleStateImageBehavior = false;
			this.devicesTable.UseHotItem = true;
			this.devicesTable.View = System.Windows.Forms.View.Details;
			this.devicesTable.VirtualMode = true;
			this.devicesTable.CellRightClick += new System.EventHandler<BrightIdeasSoftware.CellRightClickEventArgs>(this.devicesTable_CellRightClick);
			this.devicesTable.CellToolTipShowing += new System.EventHandler<BrightIdeasSoftware.ToolTipShowingEventArgs>(this.devicesTable_CellToolTipShowing);
			this.devicesTable.SelectedIndexChanged += new System.EventHandler(this.devicesTable_SelectedIndexChanged);
			this.devicesTable.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.devicesTable_MouseDoubleClick);
			this.devicesTable.DpiChangedAfterParent += new System.EventHandler(this.devicesTable_DpiChangedAfterParent);
			// 
			// nameColumn
			// 
			this.nameColumn.AspectName = "name";
			this.nameColumn.FillsFreeSpace = true;
			this.nameColumn.IsTileViewColumn = true;
			this.nameColumn.Text = "Name";
			this.nameColumn.Width = 150;
			// 
			// skuColumn
			// 
			this.skuColumn.AspectName = "skucol";
			this.skuColumn.Text = "SKU";
			this.skuColumn.Width = 80;
			// 
			// labelColumn
			// 
			this.labelColumn.AspectName = "label";
			this.labelColumn.DisplayIndex = 3;
			this.labelColumn.Text = "Label";
			this.labelColumn.Width = 100;
			// 
			// serialNumberColumn
			// 
			this.serialNumberColumn.AspectName = "serialNumber";
			this.serialNumberColumn.DisplayIndex = 2;
			this.serialNumberColumn.HeaderTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.serialNumberColumn.Text = "Serial #";
			this.serialNumberColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// channelColumn
			// 
			this.channelColumn.AspectName = "channel";
			this.channelColumn.HeaderTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.channelColumn.Text = "Channel";
			this.channelColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.channelColumn.Width = 55;
			// 
			// versionColumn
			// 
			this.versionColumn.AspectName = "version";
			this.versionColumn.HeaderTextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.versionColumn.Text = "Version";
			this.versionColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.versionColumn.Width = 50;
			// 
			// tabControl1
			// 
			this.tabControl1.Controls.Add(this.devicesTab);
			this.tabControl1.Controls.Add(this.networkserviceTab);
			this.tabControl1.Controls.Add(this.sbcTab);
			this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
			this.tabControl1.Location = new System.Drawing.Point(0, 24);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(492, 524);
			this.tabControl1.TabIndex = 1;
			this.tabControl1.SelectedIndexChanged += new System.EventHandler(this.tabControl1_SelectedIndexChanged);
			// 
			// sbcTab
			// 
			this.sbcTab.Controls.Add(this.bonjourPanel);
			this.sbcTab.Controls.Add(this.sbcTable);
			this.sbcTab.Controls.Add(this.panel4);
			this.sbcTab.Location = new System.Drawing.Point(4, 22);
			this.sbcTab.Name = "sbcTab";
			this.sbcTab.Padding = new System.Windows.Forms.Padding(3);
			this.sbcTab.Size = new System.Drawing.Size(484, 498);
			this.sbcTab.TabIndex = 3;
			this.sbcTab.Text = "Network Phidgets";
			this.sbcTab.UseVisualStyleBackColor = true;
			// 
			// bonjourPanel
			// 
			this.bonjourPanel.Anchor = System.Windows.Forms.AnchorStyles.None;
			this.bonjourPanel.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.bonjourPanel.Controls.Add(this.bonjourLink);
			this.bonjourPanel.Controls.Add(this.noBonjourLabel);
			this.bonjourPanel.Location = new System.Drawing.Point(83, 162);
			this.bonjourPanel.Name = "bonjourPanel";
			this.bonjourPanel.Size = new System.Drawing.Size(320, 130);
			this.bonjourPanel.TabIndex = 25;
			this.bonjourPanel.Visible = false;
			// 
			// bonjourLink
			// 
			this.bonjourLink.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.bonjourLink.Location = new System.Drawing.Point(3, 90);
			this.bonjourLink.Name = "bonjourLink";
			this.bonjourLink.Size = new System.Drawing.Size(310, 33);
			this.bonjourLink.TabIndex = 23;
			this.bonjourLink.TabStop = true;
			this.bonjourLink.Text = "https://www.vendor.example/downloads/misc/Bonjour64.msi";
			this.bonjourLink.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			this.bonjourLink.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabel1_LinkClicked);
			// 
			// noBonjourLabel
			// 
			this.noBonjourLabel.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.noBonjourLabel.FlatStyle = System.Windows.Forms.FlatStyle.Popup;
			this.noBonjourLabel.Location = new System.Drawing.Point(3, 3);
			this.noBonjourLabel.Name = "noBonjourLabel";
			this.noBonjourLabel.Size = new System.Drawing.Size(310, 91);
			this.noBonjourLabel.TabIndex = 22;
			this.noBonjourLabel.Text = resources.GetString("noBonjourLabel.Text");
			this.noBonjourLabel.TextAlign = System.Drawing.ContentAlignment.TopCenter;
			// 
			// sbcTable
			// 
			this.sbcTable.AllColumns.Add(this.sbcDeviceColumn);
			this.sbcTable.AllColumns.Add(this.sbcHostnameColumn);
			this.sbcTable.AllColumns.Add(this.sbcMacAddressColumn);
			this.sbcTable.AllColumns.Add(this.sbcVersionColumn);
			this.sbcTable.AllColumns.Add(this.sbcFirmwareColumn);
			this.sbcTable.AlternateRowBackColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(244)))), ((int)(((byte)(244)))));
			this.sbcTable.CellEditUseWholeCell = false;
			this.sbcTable.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.sbcDeviceColumn,
            this.sbcHostnameColumn,
            this.sbcMacAddressColumn,
            this.sbcVersionColumn,
            this.sbcFirmwareColumn});
			this.sbcTable.Cursor = System.Windows.Forms.Cursors.Default;
			this.sbcTable.Dock = System.Windows.Forms.DockStyle.Fill;
			this.sbcTable.EmptyListMsg = "No Network Phidgets Detected";
			this.sbcTable.EmptyListMsgFont = new System.Drawing.Font("Arial", 14.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.sbcTable.FullRowSelect = true;
			this.sbcTable.GridLines = true;
			this.sbcTable.HideSelection = false;
			this.sbcTable.Location = new System.Drawing.Point(3, 3);
			this.sbcTable.MultiSelect = false;
			this.sbcTable.Name = "sbcTable";
			this.sbcTable.ShowGroups = false;
			this.sbcTable.ShowImagesOnSubItems = true;
			this.sbcTable.Size = new System.Drawing.Size(478, 456);
			this.sbcTable.TabIndex = 24;
			this.sbcTable.UseAlternatingBackColors = true;
			this.sbcTable.UseCellFormatEvents = true;
			this.sbcTable.UseCompatibleStateImageBehavior = false;
			this.sbcTable.View = System.Windows.Forms.View.Details;
			this.sbcTable.FormatCell += new System.EventHandler<BrightIdeasSoftware.FormatCellEventArgs>(this.sbcTable_FormatCell);
			this.sbcTable.SelectedIndexChanged += new System.EventHandler(this.sbcTable_SelectedIndexChanged);
			this.sbcTable.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.sbcTable_MouseDoubleClick);
			this.sbcTable.DpiChangedAfterParent += new System.EventHandler(this.sbcTable_DpiChangedAfterParent);
			// 
			// sbcDeviceColumn
			// 
			this.sbcDeviceColumn.AspectName = "deviceName";
			this.sbcDeviceColumn.Text = "Device";
			this.sbcDeviceColumn.Width = 160;
			// 
			// sbcHostnameColumn
			// 
			this.sbcHostnameColumn.AspectName = "hostname";
			this.sbcHostnameColumn.FillsFreeSpace = true;
			this.sbcHostnameColumn.Text = "Hostname";
			this.sbcHostnameColumn.Width = 105;
			// 
			// sbcMacAddressColumn
			// 
			this.sbcMacAddressColumn.AspectName = "macAddr";
			this.sbcMacAddressColumn.Text = "MAC Address";
			this.sbcMacAddressColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.sbcMacAddressColumn.Width = 105;
			// 
			// sbcVersionColumn
			// 
			this.sbcVersionColumn.AspectName = "version";
			this.sbcVersionColumn.Text = "Version";
			this.sbcVersionColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.sbcVersionColumn.Width = 50;
			// 
			// sbcFirmwareColumn
			// 
			this.sbcFirmwareColumn.AspectName = "firmware";
			this.sbcFirmwareColumn.Text = "Firmware";
			this.sbcFirmwareColumn.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.label16);
			this.panel4.Controls.Add(this.SBCHostLabel);
			this.panel4.Controls.Add(this.SBCIPLabel);
			this.panel4.Controls.Add(this.label17);
			this.panel4.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel4.Location = new System.Drawing.Point(3, 459);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(478, 36);
			this.panel4.TabIndex = 26;
			// 
			// label16
			// 
			this.label16.AutoSize = true;
			this.label16.Location = new System.Drawing.Point(5, 3);
			this.label16.Name = "label16";
			this.label16.Size = new System.Drawing.Size(92, 13);
			this.label16.TabIndex = 18;
			this.label16.Text = "mDNS Hostname:";
			// 
			// SBCHostLabel
			// 
			this.SBCHostLabel.AutoSize = true;
			this.SBCHostLabel.Location = new System.Drawing.Point(104, 3);
			this.SBCHostLabel.Name = "SBCHostLabel";
			this.SBCHostLabel.Size = new System.Drawing.Size(0, 13);
			this.SBCHostLabel.TabIndex = 19;
			// 
			// SBCIPLabel
			// 
			this.SBCIPLabel.AutoSize = true;
			this.SBCIPLabel.Location = new System.Drawing.Point(104, 18);
			this.SBCIPLabel.Name = "SBCIPLabel";
			this.SBCIPLabel.Size = new System.Drawing.Size(0, 13);
			this.SBCIPLabel.TabIndex = 21;
			// 
			// label17
			// 
			this.label17.AutoSize = true;
			this.label17.Location = new System.Drawing.Point(20, 18);
			this.label17.Name = "label17";
			this.label17.Size = new System.Drawing.Size(78, 13);
			this.label17.TabIndex = 20;
			this.label17.Text = "IP Address(es):";
			// 
			// menuStrip1
			// 
			this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem,
            this.deviceToolStripMenuItem,
            this.portToolStripMenuItem,
            this.channelToolStripMenuItem,
            this.serverToolStripMenuItem,
            this.helpToolStripMenuItem});
			this.menuStrip1.Location = new System.Drawing.Point(0, 0);
			this.menuStrip1.Name = "menuStrip1";
			this.menuStrip1.Size = new System.Drawing.Size(492, 24);
			this.menuStrip1.TabIndex = 2;
			this.menuStrip1.Text = "menuStrip1";
			DpiHelper.AddHandler(this.menuStrip1, "DpiChangedAfterParent", this.menuStrip1_DpiChangedAfterParent);
			// 
			// fileToolStripMenuItem
			// 
			this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.optionsToolStripMenuItem,
            this.addServerToolStripMenuItem,
            this.toolStripMenuItem2,
            this.exitToolStripMenuItem1});
			this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
			this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
			this.fileToolStripMenuItem.Text = "File";
			// 
			// optionsToolStripMenuItem
			// 
			this.optionsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("optionsToolStripMenuItem.Image")));
			this.optionsToolStripMenuItem.Name = "optionsToolStripMenuItem";
			this.optionsToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
			this.optionsToolStripMenuItem.Text = "Options...";
			this.optionsToolStripMenuItem.Click += new System.EventHandler(this.optionsToolStripMenuItem_Click);
			// 
			// addServerToolStripMenuItem
			// 
			this.addServerToolStripMenuItem.Name = "addServerToolStripMenuItem";
			this.addServerToolStripMenuItem.Size = new System.Drawing.Size(140, 22);
			this.addServerToolStripMenuItem.Text = "Add Server...";
			this.addServerToolStripMenuItem.Click += new System.EventHandler(this.addServerToolStripMenuItem_Click);
			// 
			// toolStripMenuItem2
			// 
			this.toolStripMenuItem2.Name = "toolStripMenuItem2";
			this.toolStripMenuItem2.Size = new System.Drawing.Size(137, 6);
			// 
			// exitToolStripMenuItem1
			// 
			this.exitToolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("exitToolStripMenuItem1.Image")));
			this.exitToolStripMenuItem1.Name = "exitToolStripMenuItem1";
			this.exitToolStripMenuItem1.Size = new System.Drawing.Size(140, 22);
			this.exitToolStripMenuItem1.Text = "Exit";
			this.exitToolStripMenuItem1.Click += new System.EventHandler(this.exitToolStripMenuItem1_Click);
			// 
			// deviceToolStripMenuItem
			// 
			this.deviceToolStripMenuItem.Name = "deviceToolStripMenuItem";
			this.deviceToolStripMenuItem.Size = new System.Drawing.Size(54, 20);
			this.deviceToolStripMenuItem.Text = "Device";
			// 
			// portToolStripMenuItem
			// 
			this.portToolStripMenuItem.Name = "portToolStripMenuItem";
			this.portToolStripMenuItem.Size = new System.Drawing.Size(41, 20);
			this.portToolStripMenuItem.Text = "Port";
			// 
			// channelToolStripMenuItem
			// 
			this.channelToolStripMenuItem.Name = "channelToolStripMenuItem";
			this.channelToolStripMenuItem.Size = new System.Drawing.Size(63, 20);
			this.channelToolStripMenuItem.Text = "Channel";
			// 
			// serverToolStripMenuItem
			// 
			this.serverToolStripMenuItem.Name = "serverToolStripMenuItem";
			this.serverToolStripMenuItem.Size = new System.Drawing.Size(51, 20);
			this.serverToolStripMenuItem.Text = "Server";
			// 
			// helpToolStripMenuItem
			// 
			this.helpToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.updatesToolStripMenuItem,
            this.toolStripMenuItem3,
            this.phidgetWebsiteToolStripMenuItem,
            this.phidgetForumsToolStripMenuItem,
            this.phidgetSupportToolStripMenuItem,
            this.phidgetContactsToolStripMenuItem,
            this.toolStripMenuItem1,
            this.openLogsFolderToolStripMenuItem,
            this.toolStripMenuItem7,
            this.aboutPhidgetControlPanelToolStripMenuItem});
			this.helpToolStripMenuItem.Name = "helpToolStripMenuItem";
			this.helpToolStripMenuItem.Size = new System.Drawing.Size(44, 20);
			this.helpToolStripMenuItem.Text = "Help";
			// 
			// updatesToolStripMenuItem
			// 
			this.updatesToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("updatesToolStripMenuItem.Image")));
			this.updatesToolStripMenuItem.Name = "updatesToolStripMenuItem";
			this.updatesToolStripMenuItem.Size = new System.Drawing.Size(231, 22);
			this.updatesToolStripMenuItem.Text = "Check for Updates...";
			this.updatesToolStripMenuItem.Click += new System.EventHandler(this.updatesToolStripMenuItem_Click);
			// 
			// toolStripMenuItem3
			// 
			this.toolStripMenuItem3.Name = "toolStripMenuItem3";
			this.toolStripMenuItem3.Size = new System.Drawing.Size(228, 6);
			// 
			// phidgetWebsiteToolStripMenuItem
			// 
			this.phidgetWebsiteToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("phidgetWebsiteToolStripMenuItem.Image")));
			this.phidgetWebsiteToolStripMenuItem.Name = "phidgetWebsiteToolStripMenuItem";
			this.phidgetWebsiteToolStripMenuItem.Size = new System.Drawing.Size(231, 22);
			this.phidgetWebsiteToolStripMenuItem.Text = "Phidgets Website";
			this.phidgetWebsiteToolStripMenuItem.Click += new System.EventHandler(this.phidgetWebsiteToolStripMenuItem_Click);
			// 
			// phidgetForumsToolStripMenuItem
			// 
			this.phidgetForumsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("phidgetForumsToolStripMenuItem.Image")));
			this.phidgetForumsToolStripMenuItem.Name = "phidgetForumsToolStripMenuItem";
			this.phidgetForumsToolStripMenuItem.Size = new System.Drawing.Size(231, 22);
			this.phidgetForumsToolStripMenuItem.Text = "Phidgets Forums";
			this.phidgetForumsToolStripMenuItem.Click += new System.EventHandler(this.phidgetForumsToolStripMenuItem_Click);
			// 
			// phidgetSupportToolStripMenuItem
			// 
			this.phidgetSupportToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("phidgetSupportToolStripMenuItem.Image")));
			this.phidgetSupportToolStripMenuItem.Name = "phidgetSupportToolStripMenuItem";
			this.phidgetSupportToolStripMenuItem.Size = new System.Drawing.Size(231, 22);
			this.phidgetSupportToolStripMenuItem.Text = "Phidgets Documentation";
			this.phidgetSupportToolStripMenuItem.Click += new System.EventHandler(this.phidgetSupportToolStripMenuItem_Click);
			// 
			// phidgetContactsToolStripMenuItem
			// 
			this.phidgetContactsToolStripMenuItem.Name = "phidgetContactsToolStripMenuItem";
			this.phidgetContactsToolStripMenuItem.Size = new System.Drawing.Size(231, 22);
			this.phidgetContactsToolStripMenuItem.Text = "Phidgets Contact Information";
			this.phidgetContactsToolStripMenuItem.Click += new System.EventHandler(this.phidgetContactsToolStripMenuItem_Click);
			// 
			// toolStripMenuItem1
			// 
			this.toolStripMenuItem1.Name = "toolStripMenuItem1";
			this.toolStripMenuItem1.Size = new System.Drawing.Size(228, 6);
			// 
			// openLogsFolderToolStripMenuItem
			// 
			this.openLogsFolderToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openLogsFolderToolStripMenuItem.Image")));
			this.openLogsFolderToolStripMenuItem.Name = "openLogsFolderToolStripMenuItem";
			this.openLogsFolderToolStripMenuItem.Size = new System.Drawing.Size(231, 22);
			this.openLogsFolderToolStripMenuItem.Text = "Open Logs Folder";
			this.openLogsFolderToolStripMenuItem.Click += new System.EventHandler(this.openLogsFolderToolStripMenuItem_Click);
			// 
			// toolStripMenuItem7
			// 
			this.toolStripMenuItem7.Name = "toolStripMenuItem7";
			this.toolStripMenuItem7.Size = new System.Drawing.Size(228, 6);
			// 
			// aboutPhidgetControlPanelToolStripMenuItem
			// 
			this.aboutPhidgetControlPanelToolStripMenuItem.Name = "aboutPhidgetControlPanelToolStripMenuItem";
			this.aboutPhidgetControlPanelToolStripMenuItem.Size = new System.Drawing.Size(231, 22);
			this.aboutPhidgetControlPanelToolStripMenuItem.Text = "About Phidget Control Panel";
			this.aboutPhidgetControlPanelToolStripMenuItem.Click += new System.EventHandler(this.aboutPhidgetControlPanelToolStripMenuItem_Click);
			// 
			// deviceMenuStrip
			// 
			this.deviceMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.upgradeFirmwareToolStripMenuItem,
            this.downgradeFirmwareToolStripMenuItem,
            this.flashDeviceFirmwareFromFileToolStripMenuItem,
            this.enterExitFirmwareUpgradeModeToolStripMenuItem,
            this.rebootToolStripMenuItem,
            this.toolStripMenuItem5,
            this.setDeviceLabelToolStripMenuItem,
            this.deviceCalibrateMagnetometerToolStripMenuItem1,
            this.setVINTSpeedToolStripMenuItem1,
            this.devicePropertiesToolStripMenuItem,
            this.channelPropertiesToolStripMenuItem1,
            this.enableChannelPersistenceToolStripMenuItem1});
			this.deviceMenuStrip.Name = "deviceMenuStrip";
			this.deviceMenuStrip.Size = new System.Drawing.Size(219, 252);
			// 
			// upgradeFirmwareToolStripMenuItem
			// 
			this.upgradeFirmwareToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("upgradeFirmwareToolStripMenuItem.Image")));
			this.upgradeFirmwareToolStripMenuItem.Name = "upgradeFirmwareToolStripMenuItem";
			this.upgradeFirmwareToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.upgradeFirmwareToolStripMenuItem.Text = "Upgrade Firmware...";
			this.upgradeFirmwareToolStripMenuItem.Click += new System.EventHandler(this.upgradeFirmwareToolStripMenuItem_Click);
			// 
			// downgradeFirmwareToolStripMenuItem
			// 
			this.downgradeFirmwareToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("downgradeFirmwareToolStripMenuItem.Image")));
			this.downgradeFirmwareToolStripMenuItem.Name = "downgradeFirmwareToolStripMenuItem";
			this.downgradeFirmwareToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.downgradeFirmwareToolStripMenuItem.Text = "Downgrade Firmware...";
			this.downgradeFirmwareToolStripMenuItem.Click += new System.EventHandler(this.downgradeFirmwareToolStripMenuItem_Click);
			// 
			// flashDeviceFirmwareFromFileToolStripMenuItem
			// 
			this.flashDeviceFirmwareFromFileToolStripMenuItem.Name = "flashDeviceFirmwareFromFileToolStripMenuItem";
			this.flashDeviceFirmwareFromFileToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.flashDeviceFirmwareFromFileToolStripMenuItem.Text = "Flash Firmware from File...";
			this.flashDeviceFirmwareFromFileToolStripMenuItem.Visible = false;
			this.flashDeviceFirmwareFromFileToolStripMenuItem.Click += new System.EventHandler(this.flashDeviceFirmwareFromFileToolStripMenuItem_Click);
			// 
			// enterExitFirmwareUpgradeModeToolStripMenuItem
			// 
			this.enterExitFirmwareUpgradeModeToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("enterExitFirmwareUpgradeModeToolStripMenuItem.Image")));
			this.enterExitFirmwareUpgradeModeToolStripMenuItem.Name = "enterExitFirmwareUpgradeModeToolStripMenuItem";
			this.enterExitFirmwareUpgradeModeToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.enterExitFirmwareUpgradeModeToolStripMenuItem.Text = "Reboot...";
			this.enterExitFirmwareUpgradeModeToolStripMenuItem.Visible = false;
			this.enterExitFirmwareUpgradeModeToolStripMenuItem.Click += new System.EventHandler(this.enterFirmwareUpgradeModeToolStripMenuItem_Click);
			// 
			// rebootToolStripMenuItem
			// 
			this.rebootToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("rebootToolStripMenuItem.Image")));
			this.rebootToolStripMenuItem.Name = "rebootToolStripMenuItem";
			this.rebootToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.rebootToolStripMenuItem.Text = "Reboot...";
			this.rebootToolStripMenuItem.Visible = false;
			this.rebootToolStripMenuItem.Click += new System.EventHandler(this.rebootToolStripMenuItem_Click);
			// 
			// toolStripMenuItem5
			// 
			this.toolStripMenuItem5.Name = "toolStripMenuItem5";
			this.toolStripMenuItem5.Size = new System.Drawing.Size(215, 6);
			// 
			// setDeviceLabelToolStripMenuItem
			// 
			this.setDeviceLabelToolStripMenuItem.Name = "setDeviceLabelToolStripMenuItem";
			this.setDeviceLabelToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.setDeviceLabelToolStripMenuItem.Text = "Set Device Label...";
			this.setDeviceLabelToolStripMenuItem.Click += new System.EventHandler(this.setDeviceLabelToolStripMenuItem_Click);
			// 
			// deviceCalibrateMagnetometerToolStripMenuItem1
			// 
			this.deviceCalibrateMagnetometerToolStripMenuItem1.Image = ((System.Drawing.Image)(resources.GetObject("deviceCalibrateMagnetometerToolStripMenuItem1.Image")));
			this.deviceCalibrateMagnetometerToolStripMenuItem1.Name = "deviceCalibrateMagnetometerToolStripMenuItem1";
			this.deviceCalibrateMagnetometerToolStripMenuItem1.Size = new System.Drawing.Size(218, 22);
			this.deviceCalibrateMagnetometerToolStripMenuItem1.Text = "Calibrate Magnetometer...";
			this.deviceCalibrateMagnetometerToolStripMenuItem1.Visible = false;
			this.deviceCalibrateMagnetometerToolStripMenuItem1.Click += new System.EventHandler(this.calibrateMagnetometerToolStripMenuItem_Click);
			// 
			// setVINTSpeedToolStripMenuItem1
			// 
			this.setVINTSpeedToolStripMenuItem1.Name = "setVINTSpeedToolStripMenuItem1";
			this.setVINTSpeedToolStripMenuItem1.Size = new System.Drawing.Size(218, 22);
			this.setVINTSpeedToolStripMenuItem1.Text = "Set Hub Port Speed...";
			this.setVINTSpeedToolStripMenuItem1.Visible = false;
			this.setVINTSpeedToolStripMenuItem1.Click += new System.EventHandler(this.setVINTSpeedToolStripMenuItem1_Click);
			// 
			// devicePropertiesToolStripMenuItem
			// 
			this.devicePropertiesToolStripMenuItem.Name = "devicePropertiesToolStripMenuItem";
			this.devicePropertiesToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.devicePropertiesToolStripMenuItem.Text = "Device Properties...";
			this.devicePropertiesToolStripMenuItem.Click += new System.EventHandler(this.devicePropertiesToolStripMenuItem_Click);
			// 
			// channelPropertiesToolStripMenuItem1
			// 
			this.channelPropertiesToolStripMenuItem1.Name = "channelPropertiesToolStripMenuItem1";
			this.channelPropertiesToolStripMenuItem1.Size = new System.Drawing.Size(218, 22);
			this.channelPropertiesToolStripMenuItem1.Text = "Channel Properties...";
			this.channelPropertiesToolStripMenuItem1.Click += new System.EventHandler(this.channelPropertiesToolStripMenuItem_Click);
			// 
			// enableChannelPersistenceToolStripMenuItem1
			// 
			this.enableChannelPersistenceToolStripMenuItem1.Name = "enableChannelPersistenceToolStripMenuItem1";
			this.enableChannelPersistenceToolStripMenuItem1.Size = new System.Drawing.Size(218, 22);
			this.enableChannelPersistenceToolStripMenuItem1.Text = "Enable Channel Persistence";
			this.enableChannelPersistenceToolStripMenuItem1.Click += new System.EventHandler(this.enableChannelPersistenceToolStripMenuItem_Click);
			// 
			// portMenuStrip
			// 
			this.portMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enablePortPowerToolStripMenuItem,
            this.disablePortPowerToolStripMenuItem,
            this.toolStripMenuItem4,
            this.enableAutoSetSpeedToolStripMenuItem,
            this.disableAutoSetSpeedToolStripMenuItem,
            this.toolStripMenuItem6,
            this.enableFirmwareUpgradeModeToolStripMenuItem1});
			this.portMenuStrip.Name = "portMenuStrip";
			this.portMenuStrip.Size = new System.Drawing.Size(190, 126);
			// 
			// enablePortPowerToolStripMenuItem
			// 
			this.enablePortPowerToolStripMenuItem.Name = "enablePortPowerToolStripMenuItem";
			this.enablePortPowerToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
			this.enablePortPowerToolStripMenuItem.Text = "Enable Power";
			this.enablePortPowerToolStripMenuItem.Click += new System.EventHandler(this.enablePortPowerToolStripMenuItem_Click);
			// 
			// disablePortPowerToolStripMenuItem
			// 
			this.disablePortPowerToolStripMenuItem.Name = "disablePortPowerToolStripMenuItem";
			this.disablePortPowerToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
			this.disablePortPowerToolStripMenuItem.Text = "Disable Power";
			this.disablePortPowerToolStripMenuItem.Click += new System.EventHandler(this.disablePortPowerToolStripMenuItem_Click);
			// 
			// toolStripMenuItem4
			// 
			this.toolStripMenuItem4.Name = "toolStripMenuItem4";
			this.toolStripMenuItem4.Size = new System.Drawing.Size(186, 6);
			// 
			// enableAutoSetSpeedToolStripMenuItem
			// 
			this.enableAutoSetSpeedToolStripMenuItem.Name = "enableAutoSetSpeedToolStripMenuItem";
			this.enableAutoSetSpeedToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
			this.enableAutoSetSpeedToolStripMenuItem.Text = "Enable AutoSetSpeed";
			this.enableAutoSetSpeedToolStripMenuItem.Click += new System.EventHandler(this.enableAutoSetSpeedToolStripMenuItem_Click);
			// 
			// disableAutoSetSpeedToolStripMenuItem
			// 
			this.disableAutoSetSpeedToolStripMenuItem.Name = "disableAutoSetSpeedToolStripMenuItem";
			this.disableAutoSetSpeedToolStripMenuItem.Size = new System.Drawing.Size(189, 22);
			this.disableAutoSetSpeedToolStripMenuItem.Text = "Disable AutoSetSpeed";
			this.disableAutoSetSpeedToolStripMenuItem.Click += new System.EventHandler(this.disableAutoSetSpeedToolStripMenuItem_Click);
			// 
			// toolStripMenuItem6
			// 
			this.toolStripMenuItem6.Name = "toolStripMenuItem6";
			this.toolStripMenuItem6.Size = new System.Drawing.Size(186, 6);
			// 
			// enableFirmwareUpgradeModeToolStripMenuItem1
			// 
			this.enableFirmwareUpgradeModeToolStripMenuItem1.Name = "enableFirmwareUpgradeModeToolStripMenuItem1";
			this.enableFirmwareUpgradeModeToolStripMenuItem1.Size = new System.Drawing.Size(189, 22);
			this.enableFirmwareUpgradeModeToolStripMenuItem1.Text = "FW Upgrade Mode...";
			this.enableFirmwareUpgradeModeToolStripMenuItem1.Click += new System.EventHandler(this.enableFirmwareUpgradeModeToolStripMenuItem1_Click);
			// 
			// channelMenuStrip
			// 
			this.channelMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.openSelectedChannelToolStripMenuItem,
            this.channelCalibrateMagnetometerToolStripMenuItem,
            this.channelPropertiesToolStripMenuItem,
            this.enableChannelPersistenceToolStripMenuItem});
			this.channelMenuStrip.Name = "channelMenuStrip";
			this.channelMenuStrip.Size = new System.Drawing.Size(219, 92);
			// 
			// openSelectedChannelToolStripMenuItem
			// 
			this.openSelectedChannelToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("openSelectedChannelToolStripMenuItem.Image")));
			this.openSelectedChannelToolStripMenuItem.Name = "openSelectedChannelToolStripMenuItem";
			this.openSelectedChannelToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.openSelectedChannelToolStripMenuItem.Text = "Open Selected Channel";
			this.openSelectedChannelToolStripMenuItem.Click += new System.EventHandler(this.openSelectedChannelToolStripMenuItem_Click);
			// 
			// channelCalibrateMagnetometerToolStripMenuItem
			// 
			this.channelCalibrateMagnetometerToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("channelCalibrateMagnetometerToolStripMenuItem.Image")));
			this.channelCalibrateMagnetometerToolStripMenuItem.Name = "channelCalibrateMagnetometerToolStripMenuItem";
			this.channelCalibrateMagnetometerToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.channelCalibrateMagnetometerToolStripMenuItem.Text = "Calibrate Magnetometer...";
			this.channelCalibrateMagnetometerToolStripMenuItem.Visible = false;
			this.channelCalibrateMagnetometerToolStripMenuItem.Click += new System.EventHandler(this.calibrateMagnetometerToolStripMenuItem_Click);
			// 
			// channelPropertiesToolStripMenuItem
			// 
			this.channelPropertiesToolStripMenuItem.Name = "channelPropertiesToolStripMenuItem";
			this.channelPropertiesToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.channelPropertiesToolStripMenuItem.Text = "Channel Properties...";
			this.channelPropertiesToolStripMenuItem.Click += new System.EventHandler(this.channelPropertiesToolStripMenuItem_Click);
			// 
			// enableChannelPersistenceToolStripMenuItem
			// 
			this.enableChannelPersistenceToolStripMenuItem.Name = "enableChannelPersistenceToolStripMenuItem";
			this.enableChannelPersistenceToolStripMenuItem.Size = new System.Drawing.Size(218, 22);
			this.enableChannelPersistenceToolStripMenuItem.Text = "Enable Channel Persistence";
			this.enableChannelPersistenceToolStripMenuItem.Click += new System.EventHandler(this.enableChannelPersistenceToolStripMenuItem_Click);
			// 
			// serverMenuStrip
			// 
			this.serverMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.enterPasswordToolStripMenuItem,
            this.showServerClientsToolStripMenuItem});
			this.serverMenuStrip.Name = "serverMenuStrip";
			this.serverMenuStrip.Size = new System.Drawing.Size(218, 48);
			// 
			// enterPasswordToolStripMenuItem
			// 
			this.enterPasswordToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("enterPasswordToolStripMenuItem.Image")));
			this.enterPasswordToolStripMenuItem.Name = "enterPasswordToolStripMenuItem";
			this.enterPasswordToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.enterPasswordToolStripMenuItem.Text = "Enter Server Password...";
			this.enterPasswordToolStripMenuItem.Click += new System.EventHandler(this.enterPasswordToolStripMenuItem_Click);
			// 
			// showServerClientsToolStripMenuItem
			// 
			this.showServerClientsToolStripMenuItem.Name = "showServerClientsToolStripMenuItem";
			this.showServerClientsToolStripMenuItem.Size = new System.Drawing.Size(217, 22);
			this.showServerClientsToolStripMenuItem.Text = "Show Server Connections...";
			this.showServerClientsToolStripMenuItem.Click += new System.EventHandler(this.showServerClientsToolStripMenuItem_Click);
			// 
			// statusStrip1
			// 
			this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLbl,
            this.toolStripServiceStatus,
            this.firmwareUpgradeAvailableLabel,
            this.productHelpDropDown});
			this.statusStrip1.Location = new System.Drawing.Point(0, 548);
			this.statusStrip1.Name = "statusStrip1";
			this.statusStrip1.Size = new System.Drawing.Size(492, 25);
			this.statusStrip1.TabIndex = 3;
			this.statusStrip1.Text = "statusStrip1";
			DpiHelper.AddHandler(this.statusStrip1, "DpiChangedAfterParent", this.statusStrip1_DpiChangedAfterParent);
			// 
			// toolStripStatusLbl
			// 
			this.toolStripStatusLbl.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.toolStripStatusLbl.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
			this.toolStripStatusLbl.Name = "toolStripStatusLbl";
			this.toolStripStatusLbl.Size = new System.Drawing.Size(126, 20);
			this.toolStripStatusLbl.Spring = true;
			this.toolStripStatusLbl.Text = "Double Click to Open Channel";
			this.toolStripStatusLbl.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			// 
			// toolStripServiceStatus
			// 
			this.toolStripServiceStatus.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.toolStripServiceStatus.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
			this.toolStripServiceStatus.Name = "toolStripServiceStatus";
			this.toolStripServiceStatus.Size = new System.Drawing.Size(126, 20);
			this.toolStripServiceStatus.Spring = true;
			this.toolStripServiceStatus.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.toolStripServiceStatus.Visible = false;
			// 
			// firmwareUpgradeAvailableLabel
			// 
			this.firmwareUpgradeAvailableLabel.ActiveLinkColor = System.Drawing.Color.Red;
			this.firmwareUpgradeAvailableLabel.BorderSides = System.Windows.Forms.ToolStripStatusLabelBorderSides.Right;
			this.firmwareUpgradeAvailableLabel.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
			this.firmwareUpgradeAvailableLabel.Image = ((System.Drawing.Image)(resources.GetObject("firmwareUpgradeAvailableLabel.Image")));
			this.firmwareUpgradeAvailableLabel.Name = "firmwareUpgradeAvailableLabel";
			this.firmwareUpgradeAvailableLabel.Padding = new System.Windows.Forms.Padding(0, 0, 20, 0);
			this.firmwareUpgradeAvailableLabel.Size = new System.Drawing.Size(195, 20);
			this.firmwareUpgradeAvailableLabel.Text = "Firmware Upgrade Available";
			this.firmwareUpgradeAvailableLabel.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
			this.firmwareUpgradeAvailableLabel.Visible = false;
			// 
			// productHelpDropDown
			// 
			this.productHelpDropDown.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.productHelpDropDown.Enabled = false;
			this.productHelpDropDown.Image = ((System.Drawing.Image)(resources.GetObject("productHelpDropDown.Image")));
			this.productHelpDropDown.ImageTransparentColor = System.Drawing.Color.Magenta;
			this.productHelpDropDown.Name = "productHelpDropDown";
			this.productHelpDropDown.Size = new System.Drawing.Size(29, 23);
			this.productHelpDropDown.Text = "toolStripDropDownButton1";
			// 
			// updateTreeTimer
			// 
			this.updateTreeTimer.Tick += new System.EventHandler(this.updateTreeTimer_Tick);
			// 
			// openFirmwareDialog
			// 
			this.openFirmwareDialog.Filter = "Firmware Upgrade Files (*.bin.obf;*.bin.rc4)|*.bin.obf;*.bin.rc4";
			// 
			// internalBuildLbl
			// 
			this.internalBuildLbl.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.internalBuildLbl.AutoSize = true;
			this.internalBuildLbl.BackColor = System.Drawing.Color.LightCoral;
			this.internalBuildLbl.Location = new System.Drawing.Point(391, 6);
			this.internalBuildLbl.Name = "internalBuildLbl";
			this.internalBuildLbl.Size = new System.Drawing.Size(96, 13);
			this.internalBuildLbl.TabIndex = 6;
			this.internalBuildLbl.Text = "INTERNAL BUILD";
			this.internalBuildLbl.Visible = false;
			// 
			// updatePortInfoTimer
			// 
			this.updatePortInfoTimer.Interval = 1000;
			this.updatePortInfoTimer.Tick += new System.EventHandler(this.updatePortInfoTimer_Tick);
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.dataGridViewTextBoxColumn1.HeaderText = "Label";
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.AllCells;
			dataGridViewCellStyle2.Alignment = System.Windows.Forms.DataGridViewContentAlignment.MiddleRight;
			dataGridViewCellStyle2.Format = "N0";
			dataGridViewCellStyle2.NullValue = null;
			this.dataGridViewTextBoxColumn2.DefaultCellStyle = dataGridViewCellStyle2;
			this.dataGridViewTextBoxColumn2.HeaderText = "Serial #";
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			// 
			// dataGridViewTextBoxColumn3
			// 
			this.dataGridViewTextBoxColumn3.HeaderText = "obj";
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.Visible = false;
			// 
			// Form1
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
			this.ClientSize = new System.Drawing.Size(492, 573);
			this.Controls.Add(this.internalBuildLbl);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.statusStrip1);
			this.Controls.Add(this.menuStrip1);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.KeyPreview = true;
			this.Name = "Form1";
			this.Text = "Phidget Control Panel";
			this.WindowState = System.Windows.Forms.FormWindowState.Minimized;
			this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
			this.FormClosed += new System.Windows.Forms.FormClosedEventHandler(this.Form1_FormClosed);
			this.Load += new System.EventHandler(this.Form1_Load);
			this.Shown += new System.EventHandler(this.Form1_Shown);
			DpiHelper.AddHandler(this, "DpiChanged", this.Form1_DpiChanged);
			this.Resize += new System.EventHandler(this.Form1_Resize);
			this.toolbarMenu.ResumeLayout(false);
			this.networkserviceTab.ResumeLayout(false);
			this.networkServiceSettingsGroup.ResumeLayout(false);
			this.groupBox3.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dictionariesTable)).EndInit();
			this.panel3.ResumeLayout(false);
			this.panel3.PerformLayout();
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			this.panel2.ResumeLayout(false);
			this.devicesTab.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.devicesTable)).EndInit();
			this.tabControl1.ResumeLayout(false);
			this.sbcTab.ResumeLayout(false);
			this.bonjourPanel.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.sbcTable)).EndInit();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.menuStrip1.ResumeLayout(false);
			this.menuStrip1.PerformLayout();
			this.deviceMenuStrip.ResumeLayout(false);
			this.portMenuStrip.ResumeLayout(false);
			this.channelMenuStrip.ResumeLayout(false);
			this.serverMenuStrip.ResumeLayout(false);
			this.statusStrip1.ResumeLayout(false);
			this.statusStrip1.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.NotifyIcon notifyIcon1;
		private System.Windows.Forms.ContextMenuStrip toolbarMenu;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem;
		private System.Windows.Forms.TabPage networkserviceTab;
		private System.Windows.Forms.GroupBox networkServiceSettingsGroup;
		private System.Windows.Forms.GroupBox groupBox3;
		private System.Windows.Forms.DataGridView dictionariesTable;
		private System.Windows.Forms.DataGridViewTextBoxColumn dictLabelColumn;
		private System.Windows.Forms.DataGridViewTextBoxColumn dictSerialColumn;
		private System.Windows.Forms.DataGridViewCheckBoxColumn dictEnabledColumn;
		private System.Windows.Forms.DataGridViewButtonColumn dictConfigBtn;
		private System.Windows.Forms.DataGridViewTextBoxColumn dictObjectColumn;
		private System.Windows.Forms.Panel panel3;
		private System.Windows.Forms.CheckBox dictEnableChk;
		private System.Windows.Forms.CheckBox nsMonitoringControlDictChk;
		private System.Windows.Forms.GroupBox groupBox2;
		private System.Windows.Forms.Button docrootBrowseBtn;
		private System.Windows.Forms.Label label8;
		private System.Windows.Forms.TextBox wsDocrootTxt;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.LinkLabel webserverLink;
		private System.Windows.Forms.CheckBox webserverEnabledChk;
		private System.Windows.Forms.TextBox webserverPortBox;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox nsPublishChk;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.ComboBox nsLogLevelCmb;
		private System.Windows.Forms.CheckBox phidgetServerEnabledChk;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.TextBox portBox;
		private System.Windows.Forms.Label label5;
		private System.Windows.Forms.TextBox passBox;
		private System.Windows.Forms.Label label4;
		private zenviBex.WaterMarkTextBox idBox;
		private System.Windows.Forms.Panel panel1;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.ComboBox startupType;
		private System.Windows.Forms.Panel panel2;
		private System.Windows.Forms.Button restartButton;
		private System.Windows.Forms.Button startStopButton;
		private System.Windows.Forms.Button getAdminRightsButton;
		private System.Windows.Forms.TabPage devicesTab;
		private BrightIdeasSoftware.TreeListView devicesTable;
		private BrightIdeasSoftware.OLVColumn nameColumn;
		private BrightIdeasSoftware.OLVColumn skuColumn;
		private BrightIdeasSoftware.OLVColumn labelColumn;
		private BrightIdeasSoftware.OLVColumn serialNumberColumn;
		private BrightIdeasSoftware.OLVColumn channelColumn;
		private BrightIdeasSoftware.OLVColumn versionColumn;
		private System.Windows.Forms.TabControl tabControl1;
		private System.Windows.Forms.TabPage sbcTab;
		private System.Windows.Forms.Panel bonjourPanel;
		private System.Windows.Forms.LinkLabel bonjourLink;
		private System.Windows.Forms.Label noBonjourLabel;
		private BrightIdeasSoftware.ObjectListView sbcTable;
		private BrightIdeasSoftware.OLVColumn sbcDeviceColumn;
		private BrightIdeasSoftware.OLVColumn sbcHostnameColumn;
		private BrightIdeasSoftware.OLVColumn sbcMacAddressColumn;
		private BrightIdeasSoftware.OLVColumn sbcVersionColumn;
		private BrightIdeasSoftware.OLVColumn sbcFirmwareColumn;
		private System.Windows.Forms.Panel panel4;
		private System.Windows.Forms.Label label16;
		private System.Windows.Forms.Label SBCHostLabel;
		private System.Windows.Forms.Label SBCIPLabel;
		private System.Windows.Forms.Label label17;
		private System.Windows.Forms.MenuStrip menuStrip1;
		private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem optionsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem addServerToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem2;
		private System.Windows.Forms.ToolStripMenuItem exitToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem deviceToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem portToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem channelToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem serverToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem helpToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem updatesToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem3;
		private System.Windows.Forms.ToolStripMenuItem phidgetWebsiteToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem phidgetForumsToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem phidgetSupportToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem phidgetContactsToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem openLogsFolderToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem7;
		private System.Windows.Forms.ToolStripMenuItem aboutPhidgetControlPanelToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip deviceMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem upgradeFirmwareToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem downgradeFirmwareToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem flashDeviceFirmwareFromFileToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem enterExitFirmwareUpgradeModeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem rebootToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem5;
		private System.Windows.Forms.ToolStripMenuItem setDeviceLabelToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem deviceCalibrateMagnetometerToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem setVINTSpeedToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem devicePropertiesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem channelPropertiesToolStripMenuItem1;
		private System.Windows.Forms.ToolStripMenuItem enableChannelPersistenceToolStripMenuItem1;
		private System.Windows.Forms.ContextMenuStrip portMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem enablePortPowerToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem disablePortPowerToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem4;
		private System.Windows.Forms.ToolStripMenuItem enableAutoSetSpeedToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem disableAutoSetSpeedToolStripMenuItem;
		private System.Windows.Forms.ToolStripSeparator toolStripMenuItem6;
		private System.Windows.Forms.ToolStripMenuItem enableFirmwareUpgradeModeToolStripMenuItem1;
		private System.Windows.Forms.ContextMenuStrip channelMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem openSelectedChannelToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem channelCalibrateMagnetometerToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem channelPropertiesToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem enableChannelPersistenceToolStripMenuItem;
		private System.Windows.Forms.ContextMenuStrip serverMenuStrip;
		private System.Windows.Forms.ToolStripMenuItem enterPasswordToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem showServerClientsToolStripMenuItem;
		private System.Windows.Forms.StatusStrip statusStrip1;
		private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLbl;
		private System.Windows.Forms.ToolStripStatusLabel toolStripServiceStatus;
		private System.Windows.Forms.ToolStripStatusLabel firmwareUpgradeAvailableLabel;
		private System.Windows.Forms.ToolStripDropDownButton productHelpDropDown;
		private System.Windows.Forms.Timer updateTreeTimer;
		private System.Windows.Forms.OpenFileDialog openFirmwareDialog;
		private System.Windows.Forms.Label internalBuildLbl;
		private System.Windows.Forms.Timer updatePortInfoTimer;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private System.Windows.Forms.DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
	}
}
