namespace MotorVelocityController_Example
{
    partial class Form1
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea1 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea2 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.ChartArea chartArea3 = new System.Windows.Forms.DataVisualization.Charting.ChartArea();
            System.Windows.Forms.DataVisualization.Charting.Legend legend1 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Legend legend2 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Legend legend3 = new System.Windows.Forms.DataVisualization.Charting.Legend();
            System.Windows.Forms.DataVisualization.Charting.Series series1 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series2 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series3 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series4 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.Windows.Forms.DataVisualization.Charting.Series series5 = new System.Windows.Forms.DataVisualization.Charting.Series();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Form1));
            this.label13 = new System.Windows.Forms.Label();
            this.currentRegText = new System.Windows.Forms.NumericUpDown();
            this.graphTimer = new System.Windows.Forms.Timer(this.components);
            this.menuStrip1 = new System.Windows.Forms.MenuStrip();
            this.fileToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.saveToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.loadToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.restoreDefaultsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.targetVelocitySeriesCheck = new System.Windows.Forms.CheckBox();
            this.motorVelocitySeriesCheck = new System.Windows.Forms.CheckBox();
            this.errorCheck = new System.Windows.Forms.CheckBox();
            this.dutyCycleCheck = new System.Windows.Forms.CheckBox();
            this.run0Vel = new System.Windows.Forms.CheckBox();
            this.run1Vel = new System.Windows.Forms.CheckBox();
            this.run2Vel = new System.Windows.Forms.CheckBox();
            this.run0Err = new System.Windows.Forms.CheckBox();
            this.run1Err = new System.Windows.Forms.CheckBox();
            this.run2Err = new System.Windows.Forms.CheckBox();
            this.run0Dty = new System.Windows.Forms.CheckBox();
            this.run1Dty = new System.Windows.Forms.CheckBox();
            this.run2Dty = new System.Windows.Forms.CheckBox();
            this.modeTab = new System.Windows.Forms.TabControl();
            this.basicMode = new System.Windows.Forms.TabPage();
            this.clearGraph = new System.Windows.Forms.Button();
            this.dataPointsTrk = new System.Windows.Forms.TrackBar();
            this.dataPointsText = new System.Windows.Forms.TextBox();
            this.label16 = new System.Windows.Forms.Label();
            this.tuningMode = new System.Windows.Forms.TabPage();
            this.tuneVelocitySet = new System.Windows.Forms.Button();
            this.tuneVelocityTxt = new System.Windows.Forms.TextBox();
            this.label4 = new System.Windows.Forms.Label();
            this.tuningRun = new System.Windows.Forms.Button();
            this.tuningGraphReset = new System.Windows.Forms.Button();
            this.intervalSet = new System.Windows.Forms.Button();
            this.intervalTxt = new System.Windows.Forms.TextBox();
            this.label3 = new System.Windows.Forms.Label();
            this.motorSettingsBox = new System.Windows.Forms.GroupBox();
            this.additionalSettings = new System.Windows.Forms.FlowLayoutPanel();
            this.currentLimPanel = new System.Windows.Forms.Panel();
            this.label12 = new System.Windows.Forms.Label();
            this.currentLimitText = new System.Windows.Forms.NumericUpDown();
            this.surgePanel = new System.Windows.Forms.Panel();
            this.label21 = new System.Windows.Forms.Label();
            this.surgeTxt = new System.Windows.Forms.NumericUpDown();
            this.inductancePanel = new System.Windows.Forms.Panel();
            this.label19 = new System.Windows.Forms.Label();
            this.inductanceSet = new System.Windows.Forms.Button();
            this.label1 = new System.Windows.Forms.Label();
            this.inductanceTxt = new System.Windows.Forms.TextBox();
            this.failsafePanel = new System.Windows.Forms.Panel();
            this.failsafeBrakeChk = new System.Windows.Forms.CheckBox();
            this.failsafeCurrentSet = new System.Windows.Forms.Button();
            this.failsafeCurrentTxt = new System.Windows.Forms.TextBox();
            this.label20 = new System.Windows.Forms.Label();
            this.controlParametersBox = new System.Windows.Forms.GroupBox();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.rescaleCalcBtn = new System.Windows.Forms.Button();
            this.kiText = new System.Windows.Forms.TextBox();
            this.hallSensorBox = new System.Windows.Forms.CheckBox();
            this.kpText = new System.Windows.Forms.TextBox();
            this.kdText = new System.Windows.Forms.TextBox();
            this.rescaleText = new System.Windows.Forms.TextBox();
            this.accelerationText = new System.Windows.Forms.TextBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label8 = new System.Windows.Forms.Label();
            this.deadBandText = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.label10 = new System.Windows.Forms.Label();
            this.label15 = new System.Windows.Forms.Label();
            this.label17 = new System.Windows.Forms.Label();
            this.dfltBtn = new System.Windows.Forms.Button();
            this.ldBtn = new System.Windows.Forms.Button();
            this.svBtn = new System.Windows.Forms.Button();
            this.velocityBox = new System.Windows.Forms.GroupBox();
            this.targetVelocityText = new System.Windows.Forms.TextBox();
            this.setEngaged = new System.Windows.Forms.Button();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.dutyCycleLabel = new System.Windows.Forms.Label();
            this.velocityLabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label18 = new System.Windows.Forms.Label();
            this.VelocityChart = new System.Windows.Forms.DataVisualization.Charting.Chart();
            this.tuningGraphTimer = new System.Windows.Forms.Timer(this.components);
            this.statusStrip1 = new System.Windows.Forms.StatusStrip();
            this.fileNameLabel = new System.Windows.Forms.ToolStripStatusLabel();
            this.inductanceTimer = new System.Windows.Forms.Timer(this.components);
            this.velocityUpdateTimer = new System.Windows.Forms.Timer(this.components);
            this.playPause = new System.Windows.Forms.Button();
            this.phidgetInfoBox1 = new Phidget22.ExampleUtils.PhidgetInfoBox();
            ((System.ComponentModel.ISupportInitialize)(this.currentRegText)).BeginInit();
            this.menuStrip1.SuspendLayout();
            this.groupBox2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.modeTab.SuspendLayout();
            this.basicMode.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataPointsTrk)).BeginInit();
            this.tuningMode.SuspendLayout();
            this.motorSettingsBox.SuspendLayout();
            this.additionalSettings.SuspendLayout();
            this.currentLimPanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentLimitText)).BeginInit();
            this.surgePanel.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.surgeTxt)).BeginInit();
            this.inductancePanel.SuspendLayout();
            this.failsafePanel.SuspendLayout();
            this.controlParametersBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.velocityBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VelocityChart)).BeginInit();
            this.statusStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label13
            // 
            this.label13.Location = new System.Drawing.Point(0, 0);
            this.label13.Name = "label13";
            this.label13.Size = new System.Drawing.Size(100, 23);
            this.label13.TabIndex = 0;
            // 
            // currentRegText
            // 
            this.currentRegText.Location = new System.Drawing.Point(0, 0);
            this.currentRegText.Name = "currentRegText";
            this.currentRegText.Size = new System.Drawing.Size(120, 20);
            this.currentRegText.TabIndex = 0;
            // 
            // graphTimer
            // 
            this.graphTimer.Interval = 50;
            this.graphTimer.Tick += new System.EventHandler(this.graphTimer_Tick);
            // 
            // menuStrip1
            // 
            this.menuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileToolStripMenuItem});
            this.menuStrip1.Location = new System.Drawing.Point(0, 0);
            this.menuStrip1.Name = "menuStrip1";
            this.menuStrip1.Size = new System.Drawing.Size(1319, 24);
            this.menuStrip1.TabIndex = 159;
            this.menuStrip1.Text = "menuStrip1";
            // 
            // fileToolStripMenuItem
            // 
            this.fileToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.saveToolStripMenuItem,
            this.loadToolStripMenuItem,
            this.restoreDefaultsToolStripMenuItem});
            this.fileToolStripMenuItem.Name = "fileToolStripMenuItem";
            this.fileToolStripMenuItem.Size = new System.Drawing.Size(37, 20);
            this.fileToolStripMenuItem.Text = "File";
            // 
            // saveToolStripMenuItem
            // 
            this.saveToolStripMenuItem.Name = "saveToolStripMenuItem";
            this.saveToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.saveToolStripMenuItem.Text = "Save";
            this.saveToolStripMenuItem.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // loadToolStripMenuItem
            // 
            this.loadToolStripMenuItem.Name = "loadToolStripMenuItem";
            this.loadToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.loadToolStripMenuItem.Text = "Load";
            this.loadToolStripMenuItem.Click += new System.EventHandler(this.loadToolStripMenuItem_Click);
            // 
            // restoreDefaultsToolStripMenuItem
            // 
            this.restoreDefaultsToolStripMenuItem.Name = "restoreDefaultsToolStripMenuItem";
            this.restoreDefaultsToolStripMenuItem.Size = new System.Drawing.Size(159, 22);
            this.restoreDefaultsToolStripMenuItem.Text = "Restore Defaults";
            this.restoreDefaultsToolStripMenuItem.Click += new System.EventHandler(this.restoreDefaultsToolStripMenuItem_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox2.Controls.Add(this.flowLayoutPanel1);
            this.groupBox2.Location = new System.Drawing.Point(1182, 299);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(128, 540);
            this.groupBox2.TabIndex = 167;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = "Show/Hide";
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.Controls.Add(this.targetVelocitySeriesCheck);
            this.flowLayoutPanel1.Controls.Add(this.motorVelocitySeriesCheck);
            this.flowLayoutPanel1.Controls.Add(this.errorCheck);
            this.flowLayoutPanel1.Controls.Add(this.dutyCycleCheck);
            this.flowLayoutPanel1.Controls.Add(this.run0Vel);
            this.flowLayoutPanel1.Controls.Add(this.run1Vel);
            this.flowLayoutPanel1.Controls.Add(this.run2Vel);
            this.flowLayoutPanel1.Controls.Add(this.run0Err);
            this.flowLayoutPanel1.Controls.Add(this.run1Err);
            this.flowLayoutPanel1.Controls.Add(this.run2Err);
            this.flowLayoutPanel1.Controls.Add(this.run0Dty);
            this.flowLayoutPanel1.Controls.Add(this.run1Dty);
            this.flowLayoutPanel1.Controls.Add(this.run2Dty);
            this.flowLayoutPanel1.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(6, 19);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(116, 515);
            this.flowLayoutPanel1.TabIndex = 156;
            // 
            // targetVelocitySeriesCheck
            // 
            this.targetVelocitySeriesCheck.AutoSize = true;
            this.targetVelocitySeriesCheck.Checked = true;
            this.targetVelocitySeriesCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.targetVelocitySeriesCheck.Location = new System.Drawing.Point(3, 3);
            this.targetVelocitySeriesCheck.Name = "targetVelocitySeriesCheck";
            this.targetVelocitySeriesCheck.Size = new System.Drawing.Size(97, 17);
            this.targetVelocitySeriesCheck.TabIndex = 0;
            this.targetVelocitySeriesCheck.Text = "Target Velocity";
            this.targetVelocitySeriesCheck.UseVisualStyleBackColor = true;
            this.targetVelocitySeriesCheck.CheckedChanged += new System.EventHandler(this.targetVelocitySeriesCheck_CheckedChanged);
            // 
            // motorVelocitySeriesCheck
            // 
            this.motorVelocitySeriesCheck.AutoSize = true;
            this.motorVelocitySeriesCheck.Checked = true;
            this.motorVelocitySeriesCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.motorVelocitySeriesCheck.Location = new System.Drawing.Point(3, 26);
            this.motorVelocitySeriesCheck.Name = "motorVelocitySeriesCheck";
            this.motorVelocitySeriesCheck.Size = new System.Drawing.Size(93, 17);
            this.motorVelocitySeriesCheck.TabIndex = 1;
            this.motorVelocitySeriesCheck.Text = "Motor Velocity";
            this.motorVelocitySeriesCheck.UseVisualStyleBackColor = true;
            this.motorVelocitySeriesCheck.CheckedChanged += new System.EventHandler(this.motorVelocitySeriesCheck_CheckedChanged);
            // 
            // errorCheck
            // 
            this.errorCheck.AutoSize = true;
            this.errorCheck.Checked = true;
            this.errorCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.errorCheck.Location = new System.Drawing.Point(3, 49);
            this.errorCheck.Name = "errorCheck";
            this.errorCheck.Size = new System.Drawing.Size(48, 17);
            this.errorCheck.TabIndex = 2;
            this.errorCheck.Text = "Error";
            this.errorCheck.UseVisualStyleBackColor = true;
            this.errorCheck.CheckedChanged += new System.EventHandler(this.errorCheck_CheckedChanged);
            // 
            // dutyCycleCheck
            // 
            this.dutyCycleCheck.AutoSize = true;
            this.dutyCycleCheck.Checked = true;
            this.dutyCycleCheck.CheckState = System.Windows.Forms.CheckState.Checked;
            this.dutyCycleCheck.Location = new System.Drawing.Point(3, 72);
            this.dutyCycleCheck.Name = "dutyCycleCheck";
            this.dutyCycleCheck.Size = new System.Drawing.Size(77, 17);
            this.dutyCycleCheck.TabIndex = 3;
            this.dutyCycleCheck.Text = "Duty Cycle";
            this.dutyCycleCheck.UseVisualStyleBackColor = true;
            this.dutyCycleCheck.CheckedChanged += new System.EventHandler(this.dutyCycleCheck_CheckedChanged);
            // 
            // run0Vel
            // 
            this.run0Vel.AutoSize = true;
            this.run0Vel.Checked = true;
            this.run0Vel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.run0Vel.Location = new System.Drawing.Point(3, 95);
            this.run0Vel.Name = "run0Vel";
            this.run0Vel.Size = new System.Drawing.Size(95, 17);
            this.run0Vel.TabIndex = 4;
            this.run0Vel.Text = "Run 0 Velocity";
            this.run0Vel.UseVisualStyleBackColor = true;
            this.run0Vel.Visible = false;
            this.run0Vel.CheckedChanged += new System.EventHandler(this.run0Vel_CheckedChanged);
            // 
            // run1Vel
            // 
            this.run1Vel.AutoSize = true;
            this.run1Vel.Checked = true;
            this.run1Vel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.run1Vel.Location = new System.Drawing.Point(3, 118);
            this.run1Vel.Name = "run1Vel";
            this.run1Vel.Size = new System.Drawing.Size(95, 17);
            this.run1Vel.TabIndex = 7;
            this.run1Vel.Text = "Run 1 Velocity";
            this.run1Vel.UseVisualStyleBackColor = true;
            this.run1Vel.Visible = false;
            this.run1Vel.CheckedChanged += new System.EventHandler(this.run1Vel_CheckedChanged);
            // 
            // run2Vel
            // 
            this.run2Vel.AutoSize = true;
            this.run2Vel.Checked = true;
            this.run2Vel.CheckState = System.Windows.Forms.CheckState.Checked;
            this.run2Vel.Location = new System.Drawing.Point(3, 141);
            this.run2Vel.Name = "run2Vel";
            this.run2Vel.Size = new System.Drawing.Size(95, 17);
            this.run2Vel.TabIndex = 10;
            this.run2Vel.Text = "Run 2 Velocity";
            this.run2Vel.UseVisualStyleBackColor = true;
            this.run2Vel.Visible = false;
            this.run2Vel.CheckedChanged += new System.EventHandler(this.run2Vel_CheckedChanged);
            // 
            // run0Err
            // 
            this.run0Err.AutoSize = true;
            this.run0Err.Checked = true;
            this.run0Err.CheckState = System.Windows.Forms.CheckState.Checked;
            this.run0Err.Location = new System.Drawing.Point(3, 164);
            this.run0Err.Name = "run0Err";
            this.run0Err.Size = new System.Drawing.Size(80, 17);
            this.run0Err.TabIndex = 5;
            this.run0Err.Text = "Run 0 Error";
            this.run0Err.UseVisualStyleBackColor = true;
            this.run0Err.Visible = false;
            this.run0Err.CheckedChanged += new System.EventHandler(this.run0Err_CheckedChanged);
            // 
            // run1Err
            // 
            this.run1Err.AutoSize = true;
            this.run1Err.Checked = true;
            this.run1Err.CheckState = System.Windows.Forms.CheckState.Checked;
            this.run1Err.Location = new System.Drawing.Point(3, 187);
            this.run1Err.Name = "run1Err";
            this.run1Err.Size = new System.Drawing.Size(80, 17);
            this.run1Err.TabIndex = 8;
            this.run1Err.Text = "Run 1 Error";
            this.run1Err.UseVisualStyleBackColor = true;
            this.run1Err.Visible = false;
            this.run1Err.CheckedChanged += new System.EventHandler(this.run1Err_CheckedChanged);
            // 
            // run2Err
            // 
            this.run2Err.AutoSize = true;
            this.run2Err.Checked = true;
            this.run2Err.CheckState = System.Windows.Forms.CheckState.Checked;
            this.run2Err.Location = new System.Drawing.Point(3, 210);
            this.run2Err.Name = "run2Err";
            this.run2Err.Size = new System.Drawing.Size(80, 17);
            this.run2Err.TabIndex = 11;
            this.run2Err.Text = "Run 2 Error";
            this.run2Err.UseVisualStyleBackColor = true;
            this.run2Err.Visible = false;
            this.run2Err.CheckedChanged += new System.EventHandler(this.run2Err_CheckedChanged);
            // 
            // run0Dty
            // 
            this.run0Dty.AutoSize = true;
            this.run0Dty.Checked = true;
            this.run0Dty.CheckState = System.Windows.Forms.CheckState.Checked;
            this.run0Dty.Location = new System.Drawing.Point(3, 233);
            this.run0Dty.Name = "run0Dty";
            this.run0Dty.Size = new System.Drawing.Size(109, 17);
            this.run0Dty.TabIndex = 6;
            this.run0Dty.Text = "Run 0 Duty Cycle";
            this.run0Dty.UseVisualStyleBackColor = true;
            this.run0Dty.Visible = false;
            this.run0Dty.CheckedChanged += new System.EventHandler(this.run0Dty_CheckedChanged);
            // 
            // run1Dty
            // 
            this.run1Dty.AutoSize = true;
            this.run1Dty.Checked = true;
            this.run1Dty.CheckState = System.Windows.Forms.CheckState.Checked;
            this.run1Dty.Location = new System.Drawing.Point(3, 256);
            this.run1Dty.Name = "run1Dty";
            this.run1Dty.Size = new System.Drawing.Size(109, 17);
            this.run1Dty.TabIndex = 9;
            this.run1Dty.Text = "Run 1 Duty Cycle";
            this.run1Dty.UseVisualStyleBackColor = true;
            this.run1Dty.Visible = false;
            this.run1Dty.CheckedChanged += new System.EventHandler(this.run1Dty_CheckedChanged);
            // 
            // run2Dty
            // 
            this.run2Dty.AutoSize = true;
            this.run2Dty.Checked = true;
            this.run2Dty.CheckState = System.Windows.Forms.CheckState.Checked;
            this.run2Dty.Location = new System.Drawing.Point(3, 279);
            this.run2Dty.Name = "run2Dty";
            this.run2Dty.Size = new System.Drawing.Size(109, 17);
            this.run2Dty.TabIndex = 12;
            this.run2Dty.Text = "Run 2 Duty Cycle";
            this.run2Dty.UseVisualStyleBackColor = true;
            this.run2Dty.Visible = false;
            this.run2Dty.CheckedChanged += new System.EventHandler(this.run2Dty_CheckedChanged);
            // 
            // modeTab
            // 
            this.modeTab.Controls.Add(this.basicMode);
            this.modeTab.Controls.Add(this.tuningMode);
            this.modeTab.Enabled = false;
            this.modeTab.Location = new System.Drawing.Point(12, 214);
            this.modeTab.Name = "modeTab";
            this.modeTab.SelectedIndex = 0;
            this.modeTab.Size = new System.Drawing.Size(495, 79);
            this.modeTab.TabIndex = 166;
            this.modeTab.TabStop = false;
            this.modeTab.SelectedIndexChanged += new System.EventHandler(this.modeTab_SelectedIndexChanged);
            // 
            // basicMode
            // 
            this.basicMode.BackColor = System.Drawing.SystemColors.Control;
            this.basicMode.Controls.Add(this.clearGraph);
            this.basicMode.Controls.Add(this.dataPointsTrk);
            this.basicMode.Controls.Add(this.dataPointsText);
            this.basicMode.Controls.Add(this.label16);
            this.basicMode.Location = new System.Drawing.Point(4, 22);
            this.basicMode.Name = "basicMode";
            this.basicMode.Padding = new System.Windows.Forms.Padding(3);
            this.basicMode.Size = new System.Drawing.Size(487, 53);
            this.basicMode.TabIndex = 0;
            this.basicMode.Text = "Sandbox";
            // 
            // clearGraph
            // 
            this.clearGraph.BackColor = System.Drawing.SystemColors.Control;
            this.clearGraph.FlatStyle = System.Windows.Forms.FlatStyle.System;
            this.clearGraph.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.clearGraph.ForeColor = System.Drawing.SystemColors.ControlText;
            this.clearGraph.Location = new System.Drawing.Point(6, 6);
            this.clearGraph.Name = "clearGraph";
            this.clearGraph.Size = new System.Drawing.Size(138, 39);
            this.clearGraph.TabIndex = 5;
            this.clearGraph.TabStop = false;
            this.clearGraph.Text = "Clear Graph";
            this.clearGraph.UseVisualStyleBackColor = false;
            this.clearGraph.Click += new System.EventHandler(this.clearGraph_Click);
            // 
            // dataPointsTrk
            // 
            this.dataPointsTrk.Location = new System.Drawing.Point(295, 6);
            this.dataPointsTrk.Maximum = 60;
            this.dataPointsTrk.Minimum = 1;
            this.dataPointsTrk.Name = "dataPointsTrk";
            this.dataPointsTrk.Size = new System.Drawing.Size(133, 45);
            this.dataPointsTrk.TabIndex = 154;
            this.dataPointsTrk.TabStop = false;
            this.dataPointsTrk.Value = 60;
            this.dataPointsTrk.Scroll += new System.EventHandler(this.dataPointsTrk_Scroll);
            // 
            // dataPointsText
            // 
            this.dataPointsText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dataPointsText.Location = new System.Drawing.Point(434, 14);
            this.dataPointsText.Name = "dataPointsText";
            this.dataPointsText.ReadOnly = true;
            this.dataPointsText.Size = new System.Drawing.Size(37, 22);
            this.dataPointsText.TabIndex = 151;
            this.dataPointsText.TabStop = false;
            this.dataPointsText.Text = "?";
            this.dataPointsText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new System.Drawing.Point(166, 14);
            this.label16.Name = "label16";
            this.label16.Size = new System.Drawing.Size(123, 13);
            this.label16.TabIndex = 153;
            this.label16.Text = "Graph Length (Seconds)";
            // 
            // tuningMode
            // 
            this.tuningMode.BackColor = System.Drawing.SystemColors.Control;
            this.tuningMode.Controls.Add(this.tuneVelocitySet);
            this.tuningMode.Controls.Add(this.tuneVelocityTxt);
            this.tuningMode.Controls.Add(this.label4);
            this.tuningMode.Controls.Add(this.tuningRun);
            this.tuningMode.Controls.Add(this.tuningGraphReset);
            this.tuningMode.Controls.Add(this.intervalSet);
            this.tuningMode.Controls.Add(this.intervalTxt);
            this.tuningMode.Controls.Add(this.label3);
            this.tuningMode.Location = new System.Drawing.Point(4, 22);
            this.tuningMode.Name = "tuningMode";
            this.tuningMode.Padding = new System.Windows.Forms.Padding(3);
            this.tuningMode.Size = new System.Drawing.Size(487, 53);
            this.tuningMode.TabIndex = 1;
            this.tuningMode.Text = "Tuning";
            // 
            // tuneVelocitySet
            // 
            this.tuneVelocitySet.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tuneVelocitySet.Location = new System.Drawing.Point(238, 29);
            this.tuneVelocitySet.Name = "tuneVelocitySet";
            this.tuneVelocitySet.Size = new System.Drawing.Size(29, 15);
            this.tuneVelocitySet.TabIndex = 166;
            this.tuneVelocitySet.TabStop = false;
            this.tuneVelocitySet.Text = "Set";
            this.tuneVelocitySet.UseVisualStyleBackColor = true;
            this.tuneVelocitySet.Click += new System.EventHandler(this.tuneVelocitySet_Click);
            // 
            // tuneVelocityTxt
            // 
            this.tuneVelocityTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tuneVelocityTxt.Location = new System.Drawing.Point(197, 13);
            this.tuneVelocityTxt.Name = "tuneVelocityTxt";
            this.tuneVelocityTxt.Size = new System.Drawing.Size(73, 22);
            this.tuneVelocityTxt.TabIndex = 165;
            this.tuneVelocityTxt.TabStop = false;
            this.tuneVelocityTxt.Text = "1";
            this.tuneVelocityTxt.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.tuneVelocityTxt.Click += new System.EventHandler(this.textFieldSelectAll);
            this.tuneVelocityTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tuneVelocityTxt_KeyDown);
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(141, 18);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(55, 13);
            this.label4.TabIndex = 164;
            this.label4.Text = "Step Size:";
            // 
            // tuningRun
            // 
            this.tuningRun.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tuningRun.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tuningRun.Location = new System.Drawing.Point(307, 12);
            this.tuningRun.Name = "tuningRun";
            this.tuningRun.Size = new System.Drawing.Size(79, 25);
            this.tuningRun.TabIndex = 163;
            this.tuningRun.TabStop = false;
            this.tuningRun.Text = "Test";
            this.tuningRun.UseVisualStyleBackColor = true;
            this.tuningRun.Click += new System.EventHandler(this.tuningRun_Click);
            // 
            // tuningGraphReset
            // 
            this.tuningGraphReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.tuningGraphReset.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tuningGraphReset.Location = new System.Drawing.Point(392, 12);
            this.tuningGraphReset.Name = "tuningGraphReset";
            this.tuningGraphReset.Size = new System.Drawing.Size(79, 25);
            this.tuningGraphReset.TabIndex = 162;
            this.tuningGraphReset.TabStop = false;
            this.tuningGraphReset.Text = "Clear Graph";
            this.tuningGraphReset.UseVisualStyleBackColor = true;
            this.tuningGraphReset.Click += new System.EventHandler(this.tuningGraphReset_Click);
            // 
            // intervalSet
            // 
            this.intervalSet.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.intervalSet.Location = new System.Drawing.Point(103, 29);
            this.intervalSet.Name = "intervalSet";
            this.intervalSet.Size = new System.Drawing.Size(29, 15);
            this.intervalSet.TabIndex = 161;
            this.intervalSet.TabStop = false;
            this.intervalSet.Text = "Set";
            this.intervalSet.UseVisualStyleBackColor = true;
            this.intervalSet.Click += new System.EventHandler(this.intervalSet_Click);
            // 
            // intervalTxt
            // 
            this.intervalTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.intervalTxt.Location = new System.Drawing.Point(62, 13);
            this.intervalTxt.Name = "intervalTxt";
            this.intervalTxt.Size = new System.Drawing.Size(73, 22);
            this.intervalTxt.TabIndex = 160;
            this.intervalTxt.TabStop = false;
            this.intervalTxt.Text = "?";
            this.intervalTxt.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.intervalTxt.Click += new System.EventHandler(this.textFieldSelectAll);
            this.intervalTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.intervalTxt_KeyDown);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(16, 18);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(45, 13);
            this.label3.TabIndex = 159;
            this.label3.Text = "Interval:";
            // 
            // motorSettingsBox
            // 
            this.motorSettingsBox.Controls.Add(this.additionalSettings);
            this.motorSettingsBox.Enabled = false;
            this.motorSettingsBox.Location = new System.Drawing.Point(863, 27);
            this.motorSettingsBox.Name = "motorSettingsBox";
            this.motorSettingsBox.Size = new System.Drawing.Size(447, 266);
            this.motorSettingsBox.TabIndex = 165;
            this.motorSettingsBox.TabStop = false;
            this.motorSettingsBox.Text = "Additional Motor Settings";
            // 
            // additionalSettings
            // 
            this.additionalSettings.AutoSize = true;
            this.additionalSettings.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.additionalSettings.Controls.Add(this.currentLimPanel);
            this.additionalSettings.Controls.Add(this.surgePanel);
            this.additionalSettings.Controls.Add(this.inductancePanel);
            this.additionalSettings.Controls.Add(this.failsafePanel);
            this.additionalSettings.FlowDirection = System.Windows.Forms.FlowDirection.TopDown;
            this.additionalSettings.Location = new System.Drawing.Point(6, 16);
            this.additionalSettings.Name = "additionalSettings";
            this.additionalSettings.Size = new System.Drawing.Size(335, 148);
            this.additionalSettings.TabIndex = 0;
            // 
            // currentLimPanel
            // 
            this.currentLimPanel.Controls.Add(this.label12);
            this.currentLimPanel.Controls.Add(this.currentLimitText);
            this.currentLimPanel.Location = new System.Drawing.Point(3, 3);
            this.currentLimPanel.Name = "currentLimPanel";
            this.currentLimPanel.Size = new System.Drawing.Size(247, 29);
            this.currentLimPanel.TabIndex = 1;
            this.currentLimPanel.Visible = false;
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new System.Drawing.Point(49, 9);
            this.label12.Name = "label12";
            this.label12.Size = new System.Drawing.Size(68, 13);
            this.label12.TabIndex = 150;
            this.label12.Text = "Current Limit:";
            // 
            // currentLimitText
            // 
            this.currentLimitText.DecimalPlaces = 2;
            this.currentLimitText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.currentLimitText.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.currentLimitText.Location = new System.Drawing.Point(123, 4);
            this.currentLimitText.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.currentLimitText.Name = "currentLimitText";
            this.currentLimitText.Size = new System.Drawing.Size(121, 22);
            this.currentLimitText.TabIndex = 0;
            this.currentLimitText.TabStop = false;
            this.currentLimitText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.currentLimitText.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.currentLimitText.ValueChanged += new System.EventHandler(this.currentLimitText_ValueChanged);
            this.currentLimitText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.currentLimitText_KeyDown);
            // 
            // surgePanel
            // 
            this.surgePanel.Controls.Add(this.label21);
            this.surgePanel.Controls.Add(this.surgeTxt);
            this.surgePanel.Location = new System.Drawing.Point(3, 38);
            this.surgePanel.Name = "surgePanel";
            this.surgePanel.Size = new System.Drawing.Size(247, 29);
            this.surgePanel.TabIndex = 200;
            this.surgePanel.Visible = false;
            // 
            // label21
            // 
            this.label21.AutoSize = true;
            this.label21.Location = new System.Drawing.Point(18, 8);
            this.label21.Name = "label21";
            this.label21.Size = new System.Drawing.Size(99, 13);
            this.label21.TabIndex = 150;
            this.label21.Text = "Surge Current Limit:";
            // 
            // surgeTxt
            // 
            this.surgeTxt.DecimalPlaces = 2;
            this.surgeTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.surgeTxt.Increment = new decimal(new int[] {
            5,
            0,
            0,
            65536});
            this.surgeTxt.Location = new System.Drawing.Point(123, 4);
            this.surgeTxt.Maximum = new decimal(new int[] {
            25,
            0,
            0,
            0});
            this.surgeTxt.Name = "surgeTxt";
            this.surgeTxt.Size = new System.Drawing.Size(121, 22);
            this.surgeTxt.TabIndex = 0;
            this.surgeTxt.TabStop = false;
            this.surgeTxt.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.surgeTxt.Value = new decimal(new int[] {
            2,
            0,
            0,
            0});
            this.surgeTxt.ValueChanged += new System.EventHandler(this.surgeTxt_ValueChanged);
            this.surgeTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.surgeTxt_KeyDown);
            // 
            // inductancePanel
            // 
            this.inductancePanel.Controls.Add(this.label19);
            this.inductancePanel.Controls.Add(this.inductanceSet);
            this.inductancePanel.Controls.Add(this.label1);
            this.inductancePanel.Controls.Add(this.inductanceTxt);
            this.inductancePanel.Location = new System.Drawing.Point(3, 73);
            this.inductancePanel.Name = "inductancePanel";
            this.inductancePanel.Size = new System.Drawing.Size(247, 37);
            this.inductancePanel.TabIndex = 2;
            this.inductancePanel.Visible = false;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(222, 9);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(15, 13);
            this.label19.TabIndex = 160;
            this.label19.Text = "H";
            // 
            // inductanceSet
            // 
            this.inductanceSet.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.inductanceSet.Location = new System.Drawing.Point(187, 21);
            this.inductanceSet.Name = "inductanceSet";
            this.inductanceSet.Size = new System.Drawing.Size(29, 15);
            this.inductanceSet.TabIndex = 159;
            this.inductanceSet.TabStop = false;
            this.inductanceSet.Text = "Set";
            this.inductanceSet.UseVisualStyleBackColor = true;
            this.inductanceSet.Click += new System.EventHandler(this.inductanceSet_Click);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(53, 9);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(64, 13);
            this.label1.TabIndex = 158;
            this.label1.Text = "Inductance:";
            // 
            // inductanceTxt
            // 
            this.inductanceTxt.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.inductanceTxt.Location = new System.Drawing.Point(123, 4);
            this.inductanceTxt.Name = "inductanceTxt";
            this.inductanceTxt.Size = new System.Drawing.Size(95, 22);
            this.inductanceTxt.TabIndex = 157;
            this.inductanceTxt.Text = "?";
            this.inductanceTxt.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.inductanceTxt.Click += new System.EventHandler(this.textFieldSelectAll);
            this.inductanceTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.inductanceTxt_KeyDown);
            // 
            // failsafePanel
            // 
            this.failsafePanel.Controls.Add(this.failsafeBrakeChk);
            this.failsafePanel.Controls.Add(this.failsafeCurrentSet);
            this.failsafePanel.Controls.Add(this.failsafeCurrentTxt);
            this.failsafePanel.Controls.Add(this.label20);
            this.failsafePanel.Location = new System.Drawing.Point(3, 116);
            this.failsafePanel.Name = "failsafePanel";
            this.failsafePanel.Size = new System.Drawing.Size(329, 29);
            this.failsafePanel.TabIndex = 199;
            this.failsafePanel.Visible = false;
            // 
            // failsafeBrakeChk
            // 
            this.failsafeBrakeChk.AutoSize = true;
            this.failsafeBrakeChk.Location = new System.Drawing.Point(5, 3);
            this.failsafeBrakeChk.Name = "failsafeBrakeChk";
            this.failsafeBrakeChk.Size = new System.Drawing.Size(101, 17);
            this.failsafeBrakeChk.TabIndex = 160;
            this.failsafeBrakeChk.Text = "Failsafe Braking";
            this.failsafeBrakeChk.UseVisualStyleBackColor = true;
            this.failsafeBrakeChk.CheckedChanged += new System.EventHandler(this.failsafeBrakeChk_CheckedChanged);
            // 
            // failsafeCurrentSet
            // 
            this.failsafeCurrentSet.Font = new System.Drawing.Font("Microsoft Sans Serif", 6F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.failsafeCurrentSet.Location = new System.Drawing.Point(292, 11);
            this.failsafeCurrentSet.Name = "failsafeCurrentSet";
            this.failsafeCurrentSet.Size = new System.Drawing.Size(30, 16);
            this.failsafeCurrentSet.TabIndex = 159;
            this.failsafeCurrentSet.Text = "Set";
            this.failsafeCurrentSet.UseVisualStyleBackColor = true;
            this.failsafeCurrentSet.Click += new System.EventHandler(this.failsafeCurrentSet_Click);
            // 
            // failsafeCurrentTxt
            // 
            this.failsafeCurrentTxt.Location = new System.Drawing.Point(225, 1);
            this.failsafeCurrentTxt.Name = "failsafeCurrentTxt";
            this.failsafeCurrentTxt.Size = new System.Drawing.Size(100, 20);
            this.failsafeCurrentTxt.TabIndex = 158;
            this.failsafeCurrentTxt.KeyDown += new System.Windows.Forms.KeyEventHandler(this.failsafeCurrentTxt_KeyDown);
            // 
            // label20
            // 
            this.label20.AutoSize = true;
            this.label20.Location = new System.Drawing.Point(112, 4);
            this.label20.Name = "label20";
            this.label20.Size = new System.Drawing.Size(107, 13);
            this.label20.TabIndex = 157;
            this.label20.Text = "Failsafe Current Limit:";
            // 
            // controlParametersBox
            // 
            this.controlParametersBox.Controls.Add(this.splitContainer1);
            this.controlParametersBox.Enabled = false;
            this.controlParametersBox.Location = new System.Drawing.Point(513, 27);
            this.controlParametersBox.Name = "controlParametersBox";
            this.controlParametersBox.Size = new System.Drawing.Size(344, 266);
            this.controlParametersBox.TabIndex = 163;
            this.controlParametersBox.TabStop = false;
            this.controlParametersBox.Text = "PID Settings";
            // 
            // splitContainer1
            // 
            this.splitContainer1.Location = new System.Drawing.Point(6, 16);
            this.splitContainer1.Name = "splitContainer1";
            this.splitContainer1.Orientation = System.Windows.Forms.Orientation.Horizontal;
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.rescaleCalcBtn);
            this.splitContainer1.Panel1.Controls.Add(this.kiText);
            this.splitContainer1.Panel1.Controls.Add(this.hallSensorBox);
            this.splitContainer1.Panel1.Controls.Add(this.kpText);
            this.splitContainer1.Panel1.Controls.Add(this.kdText);
            this.splitContainer1.Panel1.Controls.Add(this.rescaleText);
            this.splitContainer1.Panel1.Controls.Add(this.accelerationText);
            this.splitContainer1.Panel1.Controls.Add(this.label7);
            this.splitContainer1.Panel1.Controls.Add(this.label8);
            this.splitContainer1.Panel1.Controls.Add(this.deadBandText);
            this.splitContainer1.Panel1.Controls.Add(this.label5);
            this.splitContainer1.Panel1.Controls.Add(this.label10);
            this.splitContainer1.Panel1.Controls.Add(this.label15);
            this.splitContainer1.Panel1.Controls.Add(this.label17);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.dfltBtn);
            this.splitContainer1.Panel2.Controls.Add(this.ldBtn);
            this.splitContainer1.Panel2.Controls.Add(this.svBtn);
            this.splitContainer1.Size = new System.Drawing.Size(325, 244);
            this.splitContainer1.SplitterDistance = 196;
            this.splitContainer1.TabIndex = 158;
            this.splitContainer1.TabStop = false;
            // 
            // rescaleCalcBtn
            // 
            this.rescaleCalcBtn.Location = new System.Drawing.Point(223, 12);
            this.rescaleCalcBtn.Name = "rescaleCalcBtn";
            this.rescaleCalcBtn.Size = new System.Drawing.Size(61, 23);
            this.rescaleCalcBtn.TabIndex = 158;
            this.rescaleCalcBtn.Text = "Calculate";
            this.rescaleCalcBtn.UseVisualStyleBackColor = true;
            this.rescaleCalcBtn.Click += new System.EventHandler(this.rescaleCalcBtn_Click);
            // 
            // kiText
            // 
            this.kiText.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.kiText.Location = new System.Drawing.Point(46, 118);
            this.kiText.Name = "kiText";
            this.kiText.Size = new System.Drawing.Size(97, 26);
            this.kiText.TabIndex = 2;
            this.kiText.Text = "?";
            this.kiText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.kiText.Click += new System.EventHandler(this.textFieldSelectAll);
            this.kiText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.kiText_KeyDown);
            // 
            // hallSensorBox
            // 
            this.hallSensorBox.AutoSize = true;
            this.hallSensorBox.Location = new System.Drawing.Point(87, 51);
            this.hallSensorBox.Name = "hallSensorBox";
            this.hallSensorBox.Size = new System.Drawing.Size(143, 17);
            this.hallSensorBox.TabIndex = 157;
            this.hallSensorBox.TabStop = false;
            this.hallSensorBox.Text = "Use Encoder for Position";
            this.hallSensorBox.UseVisualStyleBackColor = true;
            this.hallSensorBox.CheckedChanged += new System.EventHandler(this.hallSensorBox_CheckedChanged);
            // 
            // kpText
            // 
            this.kpText.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.kpText.Location = new System.Drawing.Point(46, 81);
            this.kpText.Name = "kpText";
            this.kpText.Size = new System.Drawing.Size(97, 26);
            this.kpText.TabIndex = 1;
            this.kpText.Text = "?";
            this.kpText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.kpText.Click += new System.EventHandler(this.textFieldSelectAll);
            this.kpText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.kpText_KeyDown);
            // 
            // kdText
            // 
            this.kdText.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.kdText.Location = new System.Drawing.Point(46, 153);
            this.kdText.Name = "kdText";
            this.kdText.Size = new System.Drawing.Size(97, 26);
            this.kdText.TabIndex = 3;
            this.kdText.Text = "?";
            this.kdText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.kdText.Click += new System.EventHandler(this.textFieldSelectAll);
            this.kdText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.kdText_KeyDown);
            // 
            // rescaleText
            // 
            this.rescaleText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.rescaleText.Location = new System.Drawing.Point(140, 12);
            this.rescaleText.Name = "rescaleText";
            this.rescaleText.Size = new System.Drawing.Size(77, 22);
            this.rescaleText.TabIndex = 0;
            this.rescaleText.Text = "?";
            this.rescaleText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.rescaleText.Click += new System.EventHandler(this.textFieldSelectAll);
            this.rescaleText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.rescaleText_KeyDown);
            // 
            // accelerationText
            // 
            this.accelerationText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.accelerationText.Location = new System.Drawing.Point(236, 81);
            this.accelerationText.Name = "accelerationText";
            this.accelerationText.Size = new System.Drawing.Size(73, 22);
            this.accelerationText.TabIndex = 4;
            this.accelerationText.Text = "?";
            this.accelerationText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.accelerationText.Click += new System.EventHandler(this.textFieldSelectAll);
            this.accelerationText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.accelerationText_KeyDown);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(52, 18);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(82, 13);
            this.label7.TabIndex = 150;
            this.label7.Text = "Rescale Factor:";
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new System.Drawing.Point(170, 121);
            this.label8.Name = "label8";
            this.label8.Size = new System.Drawing.Size(60, 13);
            this.label8.TabIndex = 151;
            this.label8.Text = "Deadband:";
            // 
            // deadBandText
            // 
            this.deadBandText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.deadBandText.Location = new System.Drawing.Point(236, 116);
            this.deadBandText.Name = "deadBandText";
            this.deadBandText.Size = new System.Drawing.Size(73, 22);
            this.deadBandText.TabIndex = 6;
            this.deadBandText.Text = "?";
            this.deadBandText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.deadBandText.Click += new System.EventHandler(this.textFieldSelectAll);
            this.deadBandText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.deadBandText_KeyDown);
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(161, 84);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(69, 13);
            this.label5.TabIndex = 148;
            this.label5.Text = "Acceleration:";
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label10.Location = new System.Drawing.Point(8, 156);
            this.label10.Name = "label10";
            this.label10.Size = new System.Drawing.Size(23, 13);
            this.label10.TabIndex = 122;
            this.label10.Text = "Kd:";
            // 
            // label15
            // 
            this.label15.AutoSize = true;
            this.label15.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label15.Location = new System.Drawing.Point(8, 84);
            this.label15.Name = "label15";
            this.label15.Size = new System.Drawing.Size(23, 13);
            this.label15.TabIndex = 125;
            this.label15.Text = "Kp:";
            // 
            // label17
            // 
            this.label17.AutoSize = true;
            this.label17.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F);
            this.label17.Location = new System.Drawing.Point(14, 121);
            this.label17.Name = "label17";
            this.label17.Size = new System.Drawing.Size(19, 13);
            this.label17.TabIndex = 127;
            this.label17.Text = "Ki:";
            // 
            // dfltBtn
            // 
            this.dfltBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dfltBtn.Location = new System.Drawing.Point(241, 11);
            this.dfltBtn.Name = "dfltBtn";
            this.dfltBtn.Size = new System.Drawing.Size(79, 22);
            this.dfltBtn.TabIndex = 2;
            this.dfltBtn.Text = "Defaults";
            this.dfltBtn.UseVisualStyleBackColor = true;
            this.dfltBtn.Click += new System.EventHandler(this.restoreDefaultsToolStripMenuItem_Click);
            // 
            // ldBtn
            // 
            this.ldBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.ldBtn.Location = new System.Drawing.Point(127, 11);
            this.ldBtn.Name = "ldBtn";
            this.ldBtn.Size = new System.Drawing.Size(79, 22);
            this.ldBtn.TabIndex = 1;
            this.ldBtn.Text = "Load";
            this.ldBtn.UseVisualStyleBackColor = true;
            this.ldBtn.Click += new System.EventHandler(this.loadToolStripMenuItem_Click);
            // 
            // svBtn
            // 
            this.svBtn.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.svBtn.Location = new System.Drawing.Point(6, 10);
            this.svBtn.Name = "svBtn";
            this.svBtn.Size = new System.Drawing.Size(79, 23);
            this.svBtn.TabIndex = 0;
            this.svBtn.Text = "Save";
            this.svBtn.UseVisualStyleBackColor = true;
            this.svBtn.Click += new System.EventHandler(this.saveToolStripMenuItem_Click);
            // 
            // velocityBox
            // 
            this.velocityBox.Controls.Add(this.targetVelocityText);
            this.velocityBox.Controls.Add(this.setEngaged);
            this.velocityBox.Enabled = false;
            this.velocityBox.Location = new System.Drawing.Point(237, 117);
            this.velocityBox.Name = "velocityBox";
            this.velocityBox.Size = new System.Drawing.Size(270, 91);
            this.velocityBox.TabIndex = 164;
            this.velocityBox.TabStop = false;
            this.velocityBox.Text = "Target Velocity";
            // 
            // targetVelocityText
            // 
            this.targetVelocityText.Font = new System.Drawing.Font("Microsoft Sans Serif", 15F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.targetVelocityText.Location = new System.Drawing.Point(6, 20);
            this.targetVelocityText.Name = "targetVelocityText";
            this.targetVelocityText.Size = new System.Drawing.Size(258, 30);
            this.targetVelocityText.TabIndex = 0;
            this.targetVelocityText.Text = "0.0";
            this.targetVelocityText.TextAlign = System.Windows.Forms.HorizontalAlignment.Center;
            this.targetVelocityText.Click += new System.EventHandler(this.textFieldSelectAll);
            this.targetVelocityText.KeyDown += new System.Windows.Forms.KeyEventHandler(this.targetVelocityText_KeyDown);
            // 
            // setEngaged
            // 
            this.setEngaged.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.setEngaged.Location = new System.Drawing.Point(6, 56);
            this.setEngaged.Name = "setEngaged";
            this.setEngaged.Size = new System.Drawing.Size(169, 25);
            this.setEngaged.TabIndex = 4;
            this.setEngaged.TabStop = false;
            this.setEngaged.Text = "Engage Motor";
            this.setEngaged.UseVisualStyleBackColor = true;
            this.setEngaged.Click += new System.EventHandler(this.setEngaged_Click);
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.dutyCycleLabel);
            this.groupBox1.Controls.Add(this.velocityLabel);
            this.groupBox1.Controls.Add(this.label2);
            this.groupBox1.Controls.Add(this.label18);
            this.groupBox1.Location = new System.Drawing.Point(12, 117);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(219, 91);
            this.groupBox1.TabIndex = 162;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Motor Status";
            // 
            // dutyCycleLabel
            // 
            this.dutyCycleLabel.AutoSize = true;
            this.dutyCycleLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.dutyCycleLabel.Location = new System.Drawing.Point(103, 62);
            this.dutyCycleLabel.Name = "dutyCycleLabel";
            this.dutyCycleLabel.Size = new System.Drawing.Size(13, 13);
            this.dutyCycleLabel.TabIndex = 3;
            this.dutyCycleLabel.Text = "?";
            // 
            // velocityLabel
            // 
            this.velocityLabel.AutoSize = true;
            this.velocityLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.velocityLabel.Location = new System.Drawing.Point(103, 26);
            this.velocityLabel.Name = "velocityLabel";
            this.velocityLabel.Size = new System.Drawing.Size(13, 13);
            this.velocityLabel.TabIndex = 2;
            this.velocityLabel.Text = "?";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(6, 60);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(91, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "Motor Duty Cycle:";
            // 
            // label18
            // 
            this.label18.AutoSize = true;
            this.label18.Location = new System.Drawing.Point(20, 26);
            this.label18.Name = "label18";
            this.label18.Size = new System.Drawing.Size(77, 13);
            this.label18.TabIndex = 0;
            this.label18.Text = "Motor Velocity:";
            // 
            // VelocityChart
            // 
            this.VelocityChart.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            chartArea1.AxisX.LineColor = System.Drawing.Color.DimGray;
            chartArea1.AxisX.ScaleView.SmallScrollMinSize = 0.1D;
            chartArea1.AxisY.LineColor = System.Drawing.Color.DimGray;
            chartArea1.BorderColor = System.Drawing.Color.White;
            chartArea1.Name = "ChartArea1";
            chartArea2.AxisX.ScaleView.SmallScrollMinSize = 0.1D;
            chartArea2.Name = "ChartArea2";
            chartArea3.AxisX.ScaleView.SmallScrollMinSize = 0.1D;
            chartArea3.Name = "ChartArea3";
            this.VelocityChart.ChartAreas.Add(chartArea1);
            this.VelocityChart.ChartAreas.Add(chartArea2);
            this.VelocityChart.ChartAreas.Add(chartArea3);
            this.VelocityChart.Enabled = false;
            legend1.DockedToChartArea = "ChartArea1";
            legend1.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            legend1.IsDockedInsideChartArea = false;
            legend1.IsTextAutoFit = false;
            legend1.LegendItemOrder = System.Windows.Forms.DataVisualization.Charting.LegendItemOrder.ReversedSeriesOrder;
            legend1.Name = "Legend1";
            legend2.DockedToChartArea = "ChartArea2";
            legend2.IsDockedInsideChartArea = false;
            legend2.Name = "Legend2";
            legend3.DockedToChartArea = "ChartArea3";
            legend3.IsDockedInsideChartArea = false;
            legend3.Name = "Legend3";
            this.VelocityChart.Legends.Add(legend1);
            this.VelocityChart.Legends.Add(legend2);
            this.VelocityChart.Legends.Add(legend3);
            this.VelocityChart.Location = new System.Drawing.Point(2, 301);
            this.VelocityChart.Name = "VelocityChart";
            this.VelocityChart.Palette = System.Windows.Forms.DataVisualization.Charting.ChartColorPalette.Bright;
            series1.BorderWidth = 2;
            series1.ChartArea = "ChartArea1";
            series1.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series1.Legend = "Legend1";
            series1.Name = "TargetVelocity";
            series2.BorderWidth = 2;
            series2.ChartArea = "ChartArea1";
            series2.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series2.Legend = "Legend1";
            series2.Name = "MotorVelocity";
            series3.ChartArea = "ChartArea1";
            series3.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series3.Enabled = false;
            series3.Legend = "Legend1";
            series3.Name = "ExpectedVelocity";
            series4.ChartArea = "ChartArea2";
            series4.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series4.Legend = "Legend2";
            series4.Name = "Error";
            series5.ChartArea = "ChartArea3";
            series5.ChartType = System.Windows.Forms.DataVisualization.Charting.SeriesChartType.Line;
            series5.Legend = "Legend3";
            series5.Name = "Duty Cycle";
            this.VelocityChart.Series.Add(series1);
            this.VelocityChart.Series.Add(series2);
            this.VelocityChart.Series.Add(series3);
            this.VelocityChart.Series.Add(series4);
            this.VelocityChart.Series.Add(series5);
            this.VelocityChart.Size = new System.Drawing.Size(1180, 577);
            this.VelocityChart.TabIndex = 161;
            this.VelocityChart.TabStop = false;
            this.VelocityChart.Text = "chart1";
            // 
            // tuningGraphTimer
            // 
            this.tuningGraphTimer.Interval = 50;
            this.tuningGraphTimer.Tick += new System.EventHandler(this.tuningGraphTimer_Tick);
            // 
            // statusStrip1
            // 
            this.statusStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.fileNameLabel});
            this.statusStrip1.Location = new System.Drawing.Point(0, 881);
            this.statusStrip1.Name = "statusStrip1";
            this.statusStrip1.Size = new System.Drawing.Size(1319, 22);
            this.statusStrip1.TabIndex = 168;
            this.statusStrip1.Text = "statusStrip1";
            // 
            // fileNameLabel
            // 
            this.fileNameLabel.Name = "fileNameLabel";
            this.fileNameLabel.Size = new System.Drawing.Size(134, 17);
            this.fileNameLabel.Text = "Parameters Uninitialized";
            // 
            // inductanceTimer
            // 
            this.inductanceTimer.Interval = 250;
            this.inductanceTimer.Tick += new System.EventHandler(this.inductanceTimer_Tick);
            // 
            // velocityUpdateTimer
            // 
            this.velocityUpdateTimer.Interval = 50;
            this.velocityUpdateTimer.Tick += new System.EventHandler(this.velocityUpdateTimer_Tick);
            // 
            // playPause
            // 
            this.playPause.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.playPause.Location = new System.Drawing.Point(1124, 845);
            this.playPause.Name = "playPause";
            this.playPause.Size = new System.Drawing.Size(52, 29);
            this.playPause.TabIndex = 169;
            this.playPause.UseVisualStyleBackColor = true;
            this.playPause.Click += new System.EventHandler(this.playPause_Click);
            // 
            // phidgetInfoBox1
            // 
            this.phidgetInfoBox1.Location = new System.Drawing.Point(12, 27);
            this.phidgetInfoBox1.MinimumSize = new System.Drawing.Size(396, 84);
            this.phidgetInfoBox1.Name = "phidgetInfoBox1";
            this.phidgetInfoBox1.Size = new System.Drawing.Size(495, 84);
            this.phidgetInfoBox1.TabIndex = 160;
            this.phidgetInfoBox1.TabStop = false;
            // 
            // Form1
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(1319, 903);
            this.Controls.Add(this.playPause);
            this.Controls.Add(this.statusStrip1);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.modeTab);
            this.Controls.Add(this.motorSettingsBox);
            this.Controls.Add(this.controlParametersBox);
            this.Controls.Add(this.velocityBox);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.VelocityChart);
            this.Controls.Add(this.phidgetInfoBox1);
            this.Controls.Add(this.menuStrip1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.KeyPreview = true;
            this.Name = "Form1";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Tuner";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.Form1_FormClosing);
            this.Load += new System.EventHandler(this.Form1_Load);
            ((System.ComponentModel.ISupportInitialize)(this.currentRegText)).EndInit();
            this.menuStrip1.ResumeLayout(false);
            this.menuStrip1.PerformLayout();
            this.groupBox2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.modeTab.ResumeLayout(false);
            this.basicMode.ResumeLayout(false);
            this.basicMode.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataPointsTrk)).EndInit();
            this.tuningMode.ResumeLayout(false);
            this.tuningMode.PerformLayout();
            this.motorSettingsBox.ResumeLayout(false);
            this.motorSettingsBox.PerformLayout();
            this.additionalSettings.ResumeLayout(false);
            this.currentLimPanel.ResumeLayout(false);
            this.currentLimPanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.currentLimitText)).EndInit();
            this.surgePanel.ResumeLayout(false);
            this.surgePanel.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.surgeTxt)).EndInit();
            this.inductancePanel.ResumeLayout(false);
            this.inductancePanel.PerformLayout();
            this.failsafePanel.ResumeLayout(false);
            this.failsafePanel.PerformLayout();
            this.controlParametersBox.ResumeLayout(false);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.velocityBox.ResumeLayout(false);
            this.velocityBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.VelocityChart)).EndInit();
            this.statusStrip1.ResumeLayout(false);
            this.statusStrip1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        private System.Windows.Forms.Label label13;
        private System.Windows.Forms.NumericUpDown currentRegText;
        private System.Windows.Forms.Timer graphTimer;
        private System.Windows.Forms.MenuStrip menuStrip1;
        private System.Windows.Forms.ToolStripMenuItem fileToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem saveToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem loadToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem restoreDefaultsToolStripMenuItem;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.CheckBox targetVelocitySeriesCheck;
        private System.Windows.Forms.CheckBox motorVelocitySeriesCheck;
        private System.Windows.Forms.CheckBox errorCheck;
        private System.Windows.Forms.CheckBox dutyCycleCheck;
        private System.Windows.Forms.CheckBox run0Vel;
        private System.Windows.Forms.CheckBox run1Vel;
        private System.Windows.Forms.CheckBox run2Vel;
        private System.Windows.Forms.CheckBox run0Err;
        private System.Windows.Forms.CheckBox run1Err;
        private System.Windows.Forms.CheckBox run2Err;
        private System.Windows.Forms.CheckBox run0Dty;
        private System.Windows.Forms.CheckBox run1Dty;
        private System.Windows.Forms.CheckBox run2Dty;
        private System.Windows.Forms.TabControl modeTab;
        private System.Windows.Forms.TabPage basicMode;
        private System.Windows.Forms.Button clearGraph;
        private System.Windows.Forms.TrackBar dataPointsTrk;
        private System.Windows.Forms.TextBox dataPointsText;
        private System.Windows.Forms.Label label16;
        private System.Windows.Forms.TabPage tuningMode;
        private System.Windows.Forms.Button tuneVelocitySet;
        private System.Windows.Forms.TextBox tuneVelocityTxt;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Button tuningRun;
        private System.Windows.Forms.Button tuningGraphReset;
        private System.Windows.Forms.Button intervalSet;
        private System.Windows.Forms.TextBox intervalTxt;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.GroupBox motorSettingsBox;
        private System.Windows.Forms.FlowLayoutPanel additionalSettings;
        private System.Windows.Forms.Panel currentLimPanel;
        private System.Windows.Forms.Label label12;
        private System.Windows.Forms.NumericUpDown currentLimitText;
        private System.Windows.Forms.GroupBox controlParametersBox;
        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.TextBox kiText;
        private System.Windows.Forms.CheckBox hallSensorBox;
        private System.Windows.Forms.TextBox kpText;
        private System.Windows.Forms.TextBox kdText;
        private System.Windows.Forms.TextBox rescaleText;
        private System.Windows.Forms.TextBox accelerationText;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label8;
        private System.Windows.Forms.TextBox deadBandText;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.Label label15;
        private System.Windows.Forms.Label label17;
        private System.Windows.Forms.Button dfltBtn;
        private System.Windows.Forms.Button ldBtn;
        private System.Windows.Forms.Button svBtn;
        private System.Windows.Forms.GroupBox velocityBox;
        private System.Windows.Forms.TextBox targetVelocityText;
        private System.Windows.Forms.Button setEngaged;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label dutyCycleLabel;
        private System.Windows.Forms.Label velocityLabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label18;
        private System.Windows.Forms.DataVisualization.Charting.Chart VelocityChart;
        private Phidget22.ExampleUtils.PhidgetInfoBox phidgetInfoBox1;
        private System.Windows.Forms.Timer tuningGraphTimer;
        private System.Windows.Forms.StatusStrip statusStrip1;
        private System.Windows.Forms.ToolStripStatusLabel fileNameLabel;
        private System.Windows.Forms.Panel inductancePanel;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Button inductanceSet;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox inductanceTxt;
        private System.Windows.Forms.Timer inductanceTimer;
        private System.Windows.Forms.Panel failsafePanel;
        private System.Windows.Forms.CheckBox failsafeBrakeChk;
        private System.Windows.Forms.Button failsafeCurrentSet;
        private System.Windows.Forms.TextBox failsafeCurrentTxt;
        private System.Windows.Forms.Label label20;
        private System.Windows.Forms.Timer velocityUpdateTimer;
        private System.Windows.Forms.Button playPause;
        private System.Windows.Forms.Panel surgePanel;
        private System.Windows.Forms.Label label21;
        private System.Windows.Forms.NumericUpDown surgeTxt;
        private System.Windows.Forms.Button rescaleCalcBtn;
    }
}
