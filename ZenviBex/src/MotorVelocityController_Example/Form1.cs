/*
 * Runs a tuning window for one Phidget motor velocity controller channel. It opens the channel on
 * load. On attach it fills the PID, acceleration, deadband and current controls from the device or
 * from a saved JSON file, and it writes each edit back to the channel. Each velocity event reads
 * the channel's target, expected velocity and duty cycle and packs them into a sample array in
 * GraphVelocities. In sandbox mode graphTimer drains that queue; in tuning mode tuningGraphTimer
 * does, placing the samples on three stacked chart areas for velocity, error and duty cycle. A
 * tuning run steps the target to the step size, intervalTimer sets it back to zero after one
 * interval, and the run ends after a second interval; the newest three runs keep their own series
 * and show/hide check boxes. The shared fields appMode, tuningflag, instanceIndex and
 * expectedVelocityFlag decide how each sample is laid out and which series it is drawn on.
 */
using Phidget22;
using Phidget22.ExampleUtils;
using Phidget22.Events;
using System;
using System.Drawing;
using System.Reflection;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.DataVisualization.Charting;
using Newtonsoft.Json;
using System.IO;
using System.Threading;

namespace MotorVelocityController_Example
{
    public partial class Form1 : Form
    {
        /// <summary>
        /// exampleTimer gives sandbox sample times as seconds since load, not counting time it
        /// spent stopped. tuningClock gives tuning sample times from the start of the current run,
        /// so every run's curve begins at X = 0 and runs can be overlaid.
        /// </summary>
        private Stopwatch exampleTimer, tuningClock;

        /// <summary>
        /// intervalTimer is a System.Timers.Timer with no SynchronizingObject, so its Elapsed
        /// handler runs on a thread-pool thread and not on the UI thread. Its Interval is always
        /// set from tuningInterval × 1000 milliseconds.
        /// </summary>
        private System.Timers.Timer intervalTimer;
        /// <summary>
        /// maxElapsedTimer is restarted by every velocity event. If a full second passes with no
        /// event, its tick stops exampleTimer, so the sandbox time axis pauses during the gap
        /// instead of jumping ahead when data resumes.
        /// </summary>
        private System.Windows.Forms.Timer maxElapsedTimer;
        /// <summary>
        /// These three lists run in parallel and each holds at most three run series, oldest first,
        /// so index i in each list refers to the same run. errorSeries gets an entry for every run
        /// even when the chart does not show error series.
        /// </summary>
        private List<Series> VelocitySeries, errorSeries, dutyCycleSeries;
        /// <summary>
        /// graphTraces holds all thirteen show/hide check boxes in panel order; recheckTraces walks
        /// this list to tick every box again.
        /// </summary>
        private List<CheckBox> graphTraces;
        /// <summary>
        /// Samples go from the velocity event handler to the graph timers through this queue. Each
        /// array is [time s, measured velocity, target velocity, expected velocity, duty cycle]
        /// when expectedVelocityFlag is set, and [time s, measured velocity, target velocity, duty
        /// cycle] otherwise. Readers pick the index of the duty cycle by that flag.
        /// </summary>
        ConcurrentQueue<double[]> GraphVelocities = new ConcurrentQueue<double[]>();
        /// <summary>
        /// tuningInterval is the step length of a tuning run in seconds. It stays -1 until
        /// setInterval or finalizeParameters accepts a value.
        /// </summary>
        private double tuningInterval = -1;
        /// <summary>
        /// In tuning mode the X axis maximum is the interval × chartScale. A run lasts about two
        /// intervals (step up, then step back to zero), so with an interval of 2 s the axis ends at
        /// 4.4 s and the whole run fits with a little margin.
        /// </summary>
        private double chartScale = 2.2;
        /// <summary>
        /// tuningVelocity is the step size written as the target at the start of a run. It stays
        /// NaN until setTuneVelocity or finalizeParameters parses the step field.
        /// </summary>
        private double tuningVelocity = double.NaN;
        /// <summary>
        /// instanceIndex counts the tuning runs started since the last clear. Run n gets the series
        /// name suffix "Run n", and n mod 3 picks which row of run check boxes shows it.
        /// </summary>
        private int instanceIndex = 0;
        private string filePath = string.Empty;
        /// <summary>
        /// fileContent holds the raw JSON text of the last parameters file read, either at attach
        /// or through Load.
        /// </summary>
        private string fileContent = string.Empty;
        private PID_DATA data = new PID_DATA();

        /// <summary>
        /// The velocity and duty cycle events of the channel go through these FastEventHandler
        /// objects. The form subscribes to each wrapper's Event, and the channel calls the
        /// wrapper's Handler, which Form1_FormClosing removes.
        /// </summary>
        private FastEventHandler<MotorVelocityControllerVelocityChangeEventArgs> MotorVelocityUpdateHandle;
        private FastEventHandler<MotorVelocityControllerDutyCycleUpdateEventArgs> MotorDutyCycleUpdateHandle;

        /// <summary>
        /// Only one of openArgs and openCh is set, depending on which constructor ran. Form1_Load
        /// uses openCh if it is set and otherwise asks openArgs to make the channel.
        /// </summary>
        CommandLineOpen openArgs = null;
        MotorVelocityController openCh = null;
        private MotorVelocityController motor = null;

        private ErrorEventBox errorBox;

        /// <summary>
        /// rescaleHelper is rebuilt on each attach so that it always wraps the channel that just
        /// attached. rescaleCalcBtn_Click shows it as a dialog.
        /// </summary>
        private RescaleHelper rescaleHelper;

        /// <summary>
        /// tuningflag is true only while a tuning run is recording. motor_Velocity_change queues
        /// tuning samples only while it is set. It is cleared when a run ends, when the motor is
        /// disengaged, when the graph is cleared, and when the sandbox tab is selected.
        /// </summary>
        private bool tuningflag = false;
        /// <summary>
        /// expectedVelocityFlag is set by initializeExtraGraphing for devices that report an
        /// expected velocity. It fixes the five-value sample layout and decides whether error
        /// series are drawn at all.
        /// </summary>
        private bool expectedVelocityFlag = false;
        /// <summary>
        /// lastTargetVelocity is the target value last drawn on the graph. Comparing each sample's
        /// target against it lets the graph timers draw a change in target as a vertical step.
        /// </summary>
        private double lastTargetVelocity = 0;
        private bool selectAllOnClick = false;
        /// <summary>
        /// userInductanceFlag is set after a bad inductance measurement closes the channel. While
        /// it is set, pressing Enter in the inductance field or clicking its Set button reopens the
        /// channel instead of writing the inductance, and motor_attach then writes the typed
        /// inductance to the new channel.
        /// </summary>
        private bool userInductanceFlag = false;
        /// <summary>
        /// playPauseState is 0 while the sandbox graph is updating (the button shows the pause
        /// image) and 1 while it is paused (the button shows the play image).
        /// </summary>
        private int playPauseState = 0;

        private loadQuery loadQueryDialog;

        /// <summary>
        /// appMode starts as SANDBOX because that is the enum's zero value. It only becomes TUNE
        /// when the tuning tab is selected.
        /// </summary>
        private Mode appMode;
        private defaultMotorSettings defaults;
        /// <summary>
        /// dataPoints is the span of X, in seconds, that the sandbox graph keeps. The trackbar
        /// limits it to 1..60.
        /// </summary>
        private int dataPoints;
        /// <summary>
        /// seriesName is "Run n" for the run just started; the velocity, error and duty cycle
        /// series names are built by prefixing it.
        /// </summary>
        private string seriesName;

        public Form1()
        {
            InitializeComponent();
            // The designer gives the play/pause button no image, so both constructors set the
            // pause image here to match playPauseState 0.
            playPause.Image = pauseImage;
            openArgs = new CommandLineOpen(this, null);
        }

        public Form1(MotorVelocityController ch)
        {
            InitializeComponent();
            playPause.Image = pauseImage;
            this.openCh = ch;
        }

        /// <summary>
        /// Reads the embedded image on each call. Returns null if no resource name ends with
        /// pause.png. The button's image it replaces is disposed.
        /// </summary>
        internal static Image pauseImage
        {
            get
            {
                var a = Assembly.GetExecutingAssembly();
                var resourceName = a.GetManifestResourceNames().Where(img => img.EndsWith("pause.png")).FirstOrDefault();

                if (resourceName == null) return null;
                return Image.FromStream(a.GetManifestResourceStream(resourceName));
            }
        }

        /// <summary>
        /// playImage finds the resource the same way as pauseImage but looks for play.png. Each get
        /// builds a new Image, which is why callers dispose the old image with using when they swap
        /// images.
        /// </summary>
        internal static Image playImage
        {
            get
            {
                var a = Assembly.GetExecutingAssembly();
                var resourceName = a.GetManifestResourceNames().Where(img => img.EndsWith("play.png")).FirstOrDefault();

                if (resourceName == null) return null;
                return Image.FromStream(a.GetManifestResourceStream(resourceName));
            }
        }

        /// <summary>
        /// SANDBOX is the free-running live graph that trims old points. TUNE runs timed step
        /// responses on a fixed X axis and keeps each run as its own series.
        /// </summary>
        enum Mode
        {
            SANDBOX,
            TUNE
        }
        /// <summary>
        /// Struct for default motor settings
        /// </summary>
        public struct defaultMotorSettings
        {
            /// <summary>
            /// All of these fields stay zero until motor_attach reads the channel. Restore Defaults
            /// uses them, and so does the fallback in populate when a file's values can't be
            /// applied.
            /// </summary>
            public double Kp;
            public double Ki;
            public double Kd;
            public double acceleration;
            public double rescaleFactor;
            public double deadband;
            public double currentLimit;
            public double surgeCurrentLimit;
            
        };


        /// <summary>
        /// Form1_Load sets up the chart, lists, event wiring and timers before calling motor.Open
        /// last. Open does not wait, so all device-dependent setup happens in motor_attach when the
        /// channel attaches.
        /// </summary>
        private void Form1_Load(object sender, EventArgs e)
        {
            // Click-to-select-all in the text fields is turned on only when the machine name
            // equals this string.
            if (Environment.MachineName == "workstation.example")
                selectAllOnClick = true;

            // The load query dialog is created once here and shown at each attach while a
            // last-used parameters file is remembered.
            loadQueryDialog = new loadQuery();

            // Set default Settings
            // They will be overwritten if update
            // rates are successful
            defaults = new defaultMotorSettings();        

            errorBox = new ErrorEventBox(this); //add an error event box

            //setup series for graphing
            VelocitySeries = new List<Series>();
            errorSeries = new List<Series>();
            dutyCycleSeries = new List<Series>();
            graphTraces = new List<CheckBox>();

            //setup the check box list
            graphTraces.Add(targetVelocitySeriesCheck);
            graphTraces.Add(motorVelocitySeriesCheck);
            graphTraces.Add(errorCheck);
            graphTraces.Add(dutyCycleCheck);
            graphTraces.Add(run0Vel);
            graphTraces.Add(run1Vel);
            graphTraces.Add(run2Vel);
            graphTraces.Add(run0Err);
            graphTraces.Add(run1Err);
            graphTraces.Add(run2Err);
            graphTraces.Add(run0Dty);
            graphTraces.Add(run1Dty);
            graphTraces.Add(run2Dty);


            // ElementPosition takes x, y, width and height as percentages of the chart. The three
            // areas are stacked as 32% bands, 0–32, 32–64 and 64–96, over the left 85%, which
            // leaves the right side for the legends docked outside each area.
            VelocityChart.ChartAreas[0].Position = new ElementPosition(0, 0, 85, 32); //setup chart position
            VelocityChart.ChartAreas[1].Position = new ElementPosition(0, 32, 85, 32);
            VelocityChart.ChartAreas[2].Position = new ElementPosition(0, 64, 85, 32);

            // Drag selection on any area zooms its X axis in steps of 0.01.
            // VelocityChart_AxisViewChanged then copies that view to the other two areas.
            VelocityChart.ChartAreas[0].CursorX.IsUserSelectionEnabled = true;
            VelocityChart.ChartAreas[0].CursorX.Interval = 0.01;
            VelocityChart.ChartAreas[1].CursorX.IsUserSelectionEnabled = true;
            VelocityChart.ChartAreas[1].CursorX.Interval = 0.01;
            VelocityChart.ChartAreas[2].CursorX.IsUserSelectionEnabled = true;
            VelocityChart.ChartAreas[2].CursorX.Interval = 0.01;
            VelocityChart.MouseWheel += VelocityChart_MouseWheel;
            VelocityChart.AxisViewChanged += VelocityChart_AxisViewChanged;
            // The error area stays hidden until initializeExtraGraphing shows it for devices that
            // report an expected velocity.
            VelocityChart.ChartAreas[1].Visible = false;

            motor = openCh ?? openArgs.makeChannel<MotorVelocityController>();

            //Basic attach handler/console output
            motor.Attach += motor_attach;
            motor.Detach += motor_detach;
            motor.Error += motor_error;


            MotorVelocityUpdateHandle = new FastEventHandler<MotorVelocityControllerVelocityChangeEventArgs>();
            motor.VelocityChange += MotorVelocityUpdateHandle.Handler;
            MotorVelocityUpdateHandle.Event += motor_Velocity_change;

            MotorDutyCycleUpdateHandle = new FastEventHandler<MotorVelocityControllerDutyCycleUpdateEventArgs>();
            motor.DutyCycleUpdate += MotorDutyCycleUpdateHandle.Handler;
            MotorDutyCycleUpdateHandle.Event += motor_dutycycle_update;

            // PropertyChange is handled only to keep the surge current field in step when the
            // channel reports a new surge limit.
            motor.PropertyChange += PropertyUpdate;

            // exampleTimer starts now, so the first sandbox samples have X values equal to the
            // seconds elapsed since load.
            exampleTimer = new Stopwatch();
            exampleTimer.Start();

            tuningClock = new Stopwatch();

            intervalTimer = new System.Timers.Timer();
            intervalTimer.Elapsed += intervalTimer_Tick;
            // Adding intervalTimer to components means the designer's Dispose also disposes it
            // along with the form.
            components.Add(intervalTimer);

            maxElapsedTimer = new System.Windows.Forms.Timer(components)
            {
                Interval = 1000
            };

            maxElapsedTimer.Tick += MaxElapsedTimer_Tick;

            dataPointsText.Text = dataPointsTrk.Value.ToString();
            dataPoints = dataPointsTrk.Value;
            // setInterval parses this "2", giving tuningInterval = 2 s, intervalTimer.Interval =
            // 2000 ms and an axis maximum of 4.4 on every chart area. motor_attach later sets the
            // maxima back to NaN (automatic) for the sandbox.
            intervalTxt.Text = "2";

            setInterval();

            //Finish by opening the phidget object (not waiting)
            try
            {
                // Open returns at once. An open failure is shown in the error box, and the form
                // stays disabled because only motor_attach enables the group boxes.
                motor.Open();
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error opening device: " + exp.Message);
            }
        }



        /// <summary>
        /// The handlers are removed before Close so that no attach, detach, error or data handler
        /// runs against controls that are being torn down.
        /// </summary>
        private void Form1_FormClosing(object sender, FormClosingEventArgs e)
        {
            motor.Attach -= motor_attach;
            motor.Detach -= motor_detach;
            motor.Error -= motor_error;

            motor.DutyCycleUpdate -= MotorDutyCycleUpdateHandle.Handler;
            motor.VelocityChange -= MotorVelocityUpdateHandle.Handler;
            motor.PropertyChange -= PropertyUpdate;

            motor.Close();
        }


        private void MaxElapsedTimer_Tick(object sender, EventArgs e)
        {
            exampleTimer.Stop();
        }

        /// <summary>
        /// inductanceTimer_Tick polls once every 250 ms until reading Inductance succeeds, then
        /// shows it in scientific format with three decimals; for example 0.00123 becomes
        /// "1.230E-003". Any exception restarts the timer for another try.
        /// </summary>
        private void inductanceTimer_Tick(object sender, EventArgs e)
        {
            inductanceTimer.Stop();

            try
            {
                inductanceTxt.Text = motor.Inductance.ToString("E3");
            }
            catch
            {
                inductanceTimer.Start();
            }
        }

        /// <summary>
        /// What to do when a motor attaches
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void motor_attach(object sender, AttachEventArgs e)
        {
            // motor_attach runs the whole setup for a new channel in this order: apply any user
            // inductance, enable the UI, record device defaults, choose parameters from the last
            // file or the defaults, show device-specific panels, and then populate the fields and
            // start the sandbox graph.
            MotorVelocityController ch = (MotorVelocityController)sender;

            rescaleHelper = new RescaleHelper(this, ch);

            if (userInductanceFlag)
            {
                try
                {
                    // The inductance is written first, right after a reopen that followed a bad
                    // inductance measurement, so that the controller has it before any other
                    // parameter is applied.
                    ch.Inductance = double.Parse(inductanceTxt.Text);
                }
                catch (Exception ex)
                {
                    errorBox.addMessage("Error setting inductance: " + ex.Message);
                }
            }

            modeTab.Enabled = true;
            velocityBox.Enabled = true;
            controlParametersBox.Enabled = true;
            motorSettingsBox.Enabled = true;
            VelocityChart.Enabled = true;
            // Setting Checked to false fires hallSensorBox_CheckedChanged only if the box was
            // checked, and in that case it switches the channel to hall sensor positioning.
            hallSensorBox.Checked = false;
            surgePanel.Visible = true;

            try
            {
                phidgetInfoBox1.FillPhidgetInfo((Phidget)sender);
            }
            catch (Exception)
            {
                Console.WriteLine("Here");
            }

            //Get defaulted acceleration and velocity limits. Set some defaults that let it scale with values
            //called here to assure the device is attached
            try
            {
                // These getters need an attached device. If one fails, the fields read before it
                // keep their new values and the rest keep their previous ones.
                defaults.Kp = ch.Kp;
                defaults.Ki = ch.Ki;
                defaults.Kd = ch.Kd;
                defaults.acceleration = ch.Acceleration;
                defaults.rescaleFactor = ch.RescaleFactor;
           
                defaults.deadband = ch.DeadBand;
                defaults.currentLimit = ch.CurrentLimit;
                defaults.surgeCurrentLimit = ch.SurgeCurrentLimit;
            }
            catch (PhidgetException ex)
            {
                errorBox.addMessage("Error getting device defaults: " + ex.Message);
            }

            PID_DATA parameters = null;

            // A non-empty lastMotorData means a parameters file was saved or loaded earlier, so
            // the user is asked whether to load it again.
            if(Properties.Settings.Default.lastMotorData != string.Empty)
            {
                DialogResult result = loadQueryDialog.ShowDialog();

                if(result == DialogResult.OK)
                {
                    try
                    {
                        //read last used file
                        FileStream fs = System.IO.File.OpenRead(Properties.Settings.Default.lastMotorData);
                        // Only the part after the last backslash, the bare file name, is shown in
                        // the status bar.
                        string[] split = Properties.Settings.Default.lastMotorData.Split('\\');
                        fileNameLabel.Text = split[split.Length - 1];
                        using (StreamReader sr = new StreamReader(fs))
                        {
                            fileContent = sr.ReadToEnd();
                            parameters = JsonConvert.DeserializeObject<PID_DATA>(fileContent);
                        }
                    }
                    catch (Exception ex)
                    {
                        errorBox.addMessage("Error reading parameters file: " + ex.Message);
                        // Clearing lastMotorData here, or on Cancel below, sends the code into the
                        // defaults branch that follows, so a bad or declined file falls back to
                        // the controller's own values.
                        Properties.Settings.Default.lastMotorData = string.Empty;
                        fileNameLabel.Text = "Controller Defaults";
                    }
                }
                else if(result == DialogResult.Cancel)
                {
                    Properties.Settings.Default.lastMotorData = string.Empty;
                }
            }



            // If the dialog returns neither OK nor Cancel, parameters can still be null at this
            // point. populate then throws inside its own try when it reads info.mode, and it loads
            // the defaults instead.
            if (Properties.Settings.Default.lastMotorData == string.Empty)
            {
                parameters = new PID_DATA(TunerMode.VELOCITY, defaults.rescaleFactor, defaults.Kp, defaults.Ki, defaults.Kd, defaults.acceleration, defaults.deadband, defaults.currentLimit, false, defaults.surgeCurrentLimit);
            }

            // Using the minimum data interval gives the highest rate of velocity events, and so
            // the densest graph.
            ch.DataInterval = ch.MinDataInterval;

            // The encoder/hall choice is hidden unless one of the two device IDs below shows it
            // again.
            hallSensorBox.Visible = false;

            //Finish by setting some valid controls and enabling the controlGrp
            switch (ch.DeviceID)
            {
                // These IDs get the current limit, inductance and failsafe panels, the inductance
                // polling and the expected-velocity graphs, but no position-type choice.
                case DeviceID.PH_BRIDGED_MOTOR_VELOCITY_CONTROLLER:
                case DeviceID.PH_MOTOR_VELOCITY_CONTROLLER_30V:
                    currentLimPanel.Visible = true;
                    currentLimitText.Minimum = Convert.ToDecimal(ch.MinCurrentLimit);
                    currentLimitText.Maximum = Convert.ToDecimal(ch.MaxCurrentLimit);
                    currentLimitText.Value = Convert.ToDecimal(ch.CurrentLimit);
                    // Moving the current limit panel to child index 0 puts it at the top of the
                    // top-down flow of additional settings.
                    additionalSettings.Controls.SetChildIndex(currentLimPanel, 0);
                    inductancePanel.Visible = true;
                    failsafePanel.Visible = true;
                    failsafeCurrentTxt.Text = ch.FailsafeCurrentLimit.ToString();

                    inductanceTimer.Start();

                    initializeExtraGraphing();
                    break;

                // These IDs get the same panels and graphing, and they also show the encoder/hall
                // check box, enabled again on each attach.
                case DeviceID.PH_MOTOR_VELOCITY_CONTROLLER:
                case DeviceID.PH_BRIDGED_MOTOR_VELOCITY_CONTROLLER_12V:
                    currentLimPanel.Visible = true;
                    currentLimitText.Minimum = Convert.ToDecimal(ch.MinCurrentLimit);
                    currentLimitText.Maximum = Convert.ToDecimal(ch.MaxCurrentLimit);
                    currentLimitText.Value = Convert.ToDecimal(ch.CurrentLimit);
                    hallSensorBox.Visible = true;
                    hallSensorBox.Enabled = true;
                    additionalSettings.Controls.SetChildIndex(currentLimPanel, 0);
                    inductancePanel.Visible = true;
                    failsafePanel.Visible = true;
                    failsafeCurrentTxt.Text = ch.FailsafeCurrentLimit.ToString();

                    inductanceTimer.Start();

                    initializeExtraGraphing();
                    break;

                case DeviceID.PH_MOTOR_CONTROLLER: //Motor controller don't handle diskmotors, so don't ask for those boundaries.
                    break;
                case DeviceID.PH_BRIDGED_MOTOR_CONTROLLER_20V:
                    break;
            }

            try
            {
                // The surge panel is shown only when reading SurgeCurrentLimit works. An
                // Unsupported error hides it quietly; other errors are reported.
                surgeTxt.Value = Convert.ToDecimal(ch.SurgeCurrentLimit);
                surgePanel.Visible = true;
            }
            catch (PhidgetException ex)
            {
                if (ex.ErrorCode == ErrorCode.Unsupported)
                    surgePanel.Visible = false;
                else
                    errorBox.addMessage("Error setting surge current limit: " + ex.Message);
            }

            // populate fills the fields and also writes the current and surge limits. The PID
            // fields are only filled and marked red; they reach the device on Enter or through
            // finalizeParameters.
            populate(parameters);

            // NaN gives each X axis an automatic maximum, undoing the fixed maximum that
            // setInterval set during load.
            foreach (ChartArea area in VelocityChart.ChartAreas)
            {
                area.AxisX.Maximum = Double.NaN;
            }

            graphTimer.Start();
        }


        /// <summary>
        /// motor_detach clears the graph and resets the status labels, the parameter fields and the
        /// play/pause state, then disables every control group until the next attach.
        /// </summary>
        private void motor_detach(object sender, DetachEventArgs e)
        {
            phidgetInfoBox1.Clear();
            clearGraphPoints();
            currentLimPanel.Visible = false;
            setEngaged.Text = "Engage";
            kpText.Text = "0";
            kiText.Text = "0";
            kdText.Text = "0";
            targetVelocityText.Text = "0";
            accelerationText.Text = "0";
            rescaleText.Text = "?";
            deadBandText.Text = "?";
            velocityLabel.Text = "0";
            dutyCycleLabel.Text = "0";
            modeTab.Enabled = false;
            velocityBox.Enabled = false;
            controlParametersBox.Enabled = false;
            motorSettingsBox.Enabled = false;
            VelocityChart.Enabled = false;
            inductancePanel.Visible = false;
            failsafePanel.Visible = false;
            surgePanel.Visible = false;
            playPauseState = 0;

            // using captures the old image before the new one is assigned and disposes it after
            // the assignment, so the button never shows a disposed image.
            using (playPause.Image)
                playPause.Image = pauseImage;
        }

        /// <summary>
        /// motor_error reports every error code. Two codes also change the UI: MotorNotEngaged
        /// resets the engage button text, and BadInductanceMeasurement closes the channel and waits
        /// for a typed inductance.
        /// </summary>
        private void motor_error(object sender, Phidget22.Events.ErrorEventArgs e)
        {
            errorBox.addMessage("Error " + e.Code + ": " + e.Description);
            if (e.Code == Phidget22.ErrorEventCode.MotorNotEngaged)
            {
                setEngaged.Text = "Engage Motor";
            }

            if (e.Code == Phidget22.ErrorEventCode.BadInductanceMeasurement)
            {
                velocityBox.Enabled = false;
                controlParametersBox.Enabled = false;
                modeTab.Enabled = false;
                failsafePanel.Visible = false;

                inductanceTimer.Stop();


                // The channel is closed, and inductanceTxt_KeyDown or inductanceSet_Click opens it
                // again; the attach that follows applies the typed value because
                // userInductanceFlag is now set.
                motor.Close();

                errorBox.addMessage("\n\nPlease manually enter inductance.");

                userInductanceFlag = true;
            }
        }


        /// <summary>
        /// Setting surgeTxt.Value fires surgeTxt_ValueChanged when the value changes, which writes
        /// the same limit back to the channel.
        /// </summary>
        private void PropertyUpdate(object sender, PropertyChangeEventArgs e)
        {
            if (e.PropertyName == "SurgeCurrentLimit")
                surgeTxt.Value = (decimal)motor.SurgeCurrentLimit;
        }


        /// <summary>
        /// Turning on EnableExpectedVelocity switches every later sample to the five-value layout.
        /// It also shows the error area and the expected velocity trace.
        /// </summary>
        private void initializeExtraGraphing()
        {
            expectedVelocityFlag = true;
            VelocityChart.ChartAreas[1].Visible = true;
            motor.EnableExpectedVelocity = true;
            VelocityChart.Series["ExpectedVelocity"].Enabled = true;

        }

        /// <summary>
        /// suspended makes Suspend and Resume non-nesting: a second Suspend does nothing, and the
        /// first Resume ends the suspension even if an outer caller is still inside its own
        /// Suspend.
        /// </summary>
        bool suspended = false;

        public void Suspend()
        {
            if (suspended) return;
            suspended = true;

            VelocityChart.Series.SuspendUpdates();
            VelocityChart.SuspendLayout();
        }

        public void Resume()
        {
            if (!suspended) return;

            VelocityChart.ResumeLayout();
            VelocityChart.Series.ResumeUpdates();
            suspended = false;
            // ResetAutoValues makes the chart recompute its automatic axis ranges from the points
            // that were added or removed while updates were suspended.
            VelocityChart.ResetAutoValues();
        }

        /// <summary>
        /// The timer is stopped while draining and started again at the end, so the next tick comes
        /// 50 ms after this one finishes rather than on a fixed beat.
        /// </summary>
        private void graphTimer_Tick(object sender, EventArgs e)
        {
            graphTimer.Stop();

            try
            {
                Suspend();

                double[] values;
                while (GraphVelocities.TryDequeue(out values))
                {
                    VelocityChart.Series["MotorVelocity"].Points.AddXY(values[0], values[1]);

                    // A change in target adds a point at the new time with the old target value
                    // before the point with the new one. For example, if the target goes from 0 to
                    // 2 at 1.5 s, the points (1.5, 0) and (1.5, 2) are added, drawing a vertical
                    // edge.
                    if (values[2] != lastTargetVelocity)
                    {
                        VelocityChart.Series["TargetVelocity"].Points.AddXY(values[0], lastTargetVelocity);
                        lastTargetVelocity = values[2];
                    }

                    VelocityChart.Series["TargetVelocity"].Points.AddXY(values[0], values[2]);

                    if (expectedVelocityFlag)
                    {
                        VelocityChart.Series["ExpectedVelocity"].Points.AddXY(values[0], values[3]);
                        // The sandbox error is measured minus expected velocity; the tuning graph
                        // uses expected minus measured.
                        VelocityChart.Series["Error"].Points.AddXY(values[0], values[1] - values[3]);
                        VelocityChart.Series["Duty Cycle"].Points.AddXY(values[0], values[4]);
                    }
                    else
                    {
                        // Without expected velocity the sample has four values, so the duty cycle
                        // is at index 3.
                        VelocityChart.Series["Duty Cycle"].Points.AddXY(values[0], values[3]);
                    }
                }

                if (appMode == Mode.SANDBOX)
                {
                    // Drops the oldest points while the measured series spans more than dataPoints
                    // seconds of X. Every series but the target loses its first point together, so
                    // they keep the same length; the target, which has an extra point at each step,
                    // loses its points up to the time of the one dropped. If the series is empty,
                    // Last() throws, the empty catch ends the tick, and the finally block still
                    // resumes the chart.
                    while (VelocityChart.Series["MotorVelocity"].Points.Last().XValue - VelocityChart.Series["MotorVelocity"].Points[0].XValue > dataPoints)
                    {
                        while (VelocityChart.Series["TargetVelocity"].Points[0].XValue <= VelocityChart.Series["MotorVelocity"].Points[0].XValue)
                            VelocityChart.Series["TargetVelocity"].Points.RemoveAt(0);
                        VelocityChart.Series["MotorVelocity"].Points.RemoveAt(0);

                        if (expectedVelocityFlag)
                        {
                            VelocityChart.Series["ExpectedVelocity"].Points.RemoveAt(0);
                            VelocityChart.Series["Error"].Points.RemoveAt(0);
                        }

                        VelocityChart.Series["Duty Cycle"].Points.RemoveAt(0);
                    }
                }
            }
            catch (Exception)
            {
            }
            finally
            {
                Resume();
            }

            // The velocity and duty cycle labels are refreshed on every sandbox tick from the
            // latest event values, whether or not any samples were queued.
            velocityLabel.Text = internalVelocity.ToString("F3");
            dutyCycleLabel.Text = internalDutyCycle.ToString("F3");

            graphTimer.Start();
        }


        private void motor_Velocity_change(object sender, MotorVelocityControllerVelocityChangeEventArgs e)
        {
            //Log Velocity data to the graph
           maxElapsedTimer.Stop();
           // Restarting the one-second timer on every event means MaxElapsedTimer_Tick only runs
           // after a full second without velocity data.
           maxElapsedTimer.Start();
            
            // Start on a running Stopwatch does nothing; on a stopped one it resumes without
            // resetting, so time spent without data is left out of the X axis.
            exampleTimer.Start();


            internalVelocity = e.Velocity;

            try
            {
                // Target, expected velocity and duty cycle are read from the channel properties
                // when each velocity event arrives, and the event supplies the measured velocity.
                // In tuning mode, samples are kept only while a run is recording.
                if (appMode == Mode.SANDBOX)
                {
                    if (expectedVelocityFlag)
                        GraphVelocities.Enqueue(new double[] { exampleTimer.ElapsedMilliseconds / 1000d, e.Velocity, motor.TargetVelocity, motor.ExpectedVelocity, motor.DutyCycle });
                    else
                        GraphVelocities.Enqueue(new double[] { exampleTimer.ElapsedMilliseconds / 1000d, e.Velocity, motor.TargetVelocity, motor.DutyCycle });
                }
                else if (appMode == Mode.TUNE && tuningflag == true)
                {
                    if (expectedVelocityFlag)
                        GraphVelocities.Enqueue(new double[] { tuningClock.ElapsedMilliseconds / 1000d, e.Velocity, motor.TargetVelocity, motor.ExpectedVelocity, motor.DutyCycle });
                    else
                        GraphVelocities.Enqueue(new double[] { tuningClock.ElapsedMilliseconds / 1000d, e.Velocity, motor.TargetVelocity, motor.DutyCycle });
                }

            }
            catch (PhidgetException exp)
            {
                // UnknownValue from a property read drops that one sample without a message.
                if (exp.ErrorCode == ErrorCode.UnknownValue)
                    return;
                errorBox.addMessage("Problem obtaining data: " + exp.Message);
            }
        }

        /// <summary>
        /// internalDutyCycle and internalVelocity keep the latest event values for the status
        /// labels, which the timers update instead of each event.
        /// </summary>
        private double internalDutyCycle, internalVelocity;
        private void motor_dutycycle_update(object sender, MotorVelocityControllerDutyCycleUpdateEventArgs e)
        {
            internalDutyCycle = e.DutyCycle;
        }

        /// <summary>
        /// Wheel zoom works only in tuning mode and only when no run is timing, because the sandbox
        /// view keeps moving. The same X view is applied to all three areas.
        /// </summary>
        private void VelocityChart_MouseWheel(object sender, MouseEventArgs e)
        {
            //we don't want the mouse wheel doing anything when the sandbox is unlocked or the test is running
            if ((appMode == Mode.SANDBOX) || tuningClock.IsRunning)
                return;

            Chart chart = (Chart)sender;

            try
            {
                Axis velocityXAxis = chart.ChartAreas[0].AxisX;
                Axis errorXAxis = chart.ChartAreas[1].AxisX;
                Axis dutyCycleXAxis = chart.ChartAreas[2].AxisX;

                double currentMinimum = velocityXAxis.ScaleView.ViewMinimum;
                double currentMaximum = velocityXAxis.ScaleView.ViewMaximum;
                // The zoom is centered on the X value under the mouse pointer.
                double centerPoint = velocityXAxis.PixelPositionToValue(e.Location.X);

                double size = currentMaximum - currentMinimum;

                // With CZoomScale 4 and a view of 0..4.4 (size 4.4), scrolling up around X = 2
                // gives 2 ± 1.1, that is 0.9..3.1. Scrolling down from there gives 2.2 × 4 on each
                // side, clamped to 0..4.4. FZoomLevel counts net zoom-ins, and reaching 0 resets
                // the view.
                if (e.Delta < 0 && FZoomLevel > 0)    // Scrolled down.
                {
                    // Set this value so we know what our zoom level was.
                    // This will prevent it from panning around when it
                    // fully zooms out when scrolling.
                    if (--FZoomLevel <= 0)
                    {
                        FZoomLevel = 0;
                        velocityXAxis.ScaleView.ZoomReset();
                        errorXAxis.ScaleView.ZoomReset();
                        dutyCycleXAxis.ScaleView.ZoomReset();
                    }
                    else
                    {
                        double zoomMin = Math.Max(centerPoint - size * CZoomScale, 0);
                        double zoomMax = Math.Min(centerPoint + size * CZoomScale, velocityXAxis.Maximum);
                        velocityXAxis.ScaleView.Zoom(zoomMin, zoomMax);
                        errorXAxis.ScaleView.Zoom(zoomMin, zoomMax);
                        dutyCycleXAxis.ScaleView.Zoom(zoomMin, zoomMax);
                    }
                }
                else if (e.Delta > 0)              // Scrolled up.
                {
                    double zoomMin = Math.Max(centerPoint - size / CZoomScale, 0);
                    double zoomMax = Math.Min(centerPoint + size / CZoomScale, velocityXAxis.Maximum);

                    velocityXAxis.ScaleView.Zoom(zoomMin, zoomMax);
                    errorXAxis.ScaleView.Zoom(zoomMin, zoomMax);
                    dutyCycleXAxis.ScaleView.Zoom(zoomMin, zoomMax);
                    FZoomLevel++;
                }

                // At level 0 scrolling down has no earlier zoom to undo, so the view is just reset
                // to full.
                if (FZoomLevel == 0 && e.Delta < 0)
                {
                    velocityXAxis.ScaleView.ZoomReset();
                    errorXAxis.ScaleView.ZoomReset();
                    dutyCycleXAxis.ScaleView.ZoomReset();
                }
            }
            catch { }
        }

        /// <summary>
        /// FZoomLevel is reset to 0 whenever the tuning graph is cleared or the sandbox tab is
        /// selected, and each of those also resets the three views.
        /// </summary>
        private int FZoomLevel = 0;
        const float CZoomScale = 4; // How much 1 click of scroll affects zoom.

        /// <summary>
        /// VelocityChart_AxisViewChanged keeps the three X views identical. It copies the size and
        /// position from whichever area's axis the user changed to the other two.
        /// </summary>
        private void VelocityChart_AxisViewChanged(object sender, ViewEventArgs e)
        {
            ChartArea area1 = VelocityChart.ChartAreas[0];
            ChartArea area2 = VelocityChart.ChartAreas[1];
            ChartArea area3 = VelocityChart.ChartAreas[2];

            //Get x axis
            Axis axis1 = area1.AxisX;
            Axis axis2 = area2.AxisX;
            Axis axis3 = area3.AxisX;

            if (e.Axis == axis1)
            {
                axis2.ScaleView.Size = axis1.ScaleView.Size;
                axis2.ScaleView.Position = axis1.ScaleView.Position;
                axis3.ScaleView.Size = axis1.ScaleView.Size;
                axis3.ScaleView.Position = axis1.ScaleView.Position;
            }
            else if (e.Axis == axis2)
            {
                axis1.ScaleView.Size = axis2.ScaleView.Size;
                axis1.ScaleView.Position = axis2.ScaleView.Position;
                axis3.ScaleView.Size = axis2.ScaleView.Size;
                axis3.ScaleView.Position = axis2.ScaleView.Position;
            }
            else if (e.Axis == axis3)
            {
                axis1.ScaleView.Size = axis3.ScaleView.Size;
                axis1.ScaleView.Position = axis3.ScaleView.Position;
                axis2.ScaleView.Size = axis3.ScaleView.Size;
                axis2.ScaleView.Position = axis3.ScaleView.Position;
            }


        }


        /// <summary>
        /// updateRescaleProperties reads the acceleration, deadband and gains back from the
        /// channel, so the fields show what the channel holds after a rescale factor write.
        /// </summary>
        private void updateRescaleProperties(MotorVelocityController ch)
        {
            accelerationText.Text = ch.Acceleration.ToString();
            deadBandText.Text = ch.DeadBand.ToString();

            kpText.Text = ch.Kp.ToString();
            kiText.Text = ch.Ki.ToString();
            kdText.Text = ch.Kd.ToString();
        }

        private void updateGUI(MotorVelocityController ch)
        {
            kpText.Text = ch.Kp.ToString();
            kiText.Text = ch.Ki.ToString();
            kdText.Text = ch.Kd.ToString();
            rescaleText.Text = ch.RescaleFactor.ToString();

            // Setting the Value fires currentLimitText_ValueChanged when the value changes, which
            // writes the limit back to the channel.
            currentLimitText.Value = Convert.ToDecimal(ch.CurrentLimit);

            updateRescaleProperties(ch);
        }

        /// <summary>
        /// updateLimits returns half the largest power of ten not above |n|, and 0.5 whenever |n| ≤
        /// 1. For example, 250 gives log10 ≈ 2.4, floor 2, so 100 / 2 = 50.
        /// </summary>
        private decimal updateLimits(double n)
        {
            n = Math.Abs(n);
            if (n == 0)
                return Convert.ToDecimal(.5);
            else
            {
                if (n == 0 || n <= 1)
                    return Convert.ToDecimal(.5);
                else
                    return Convert.ToDecimal(Math.Pow(10, Math.Floor(Math.Log10(Math.Abs(n)))) / 2);
            }
        }




        /// <summary>
        /// clearGraphPoints empties every series on the chart, including the run series and the
        /// expected velocity trace. It also stops tuningClock.
        /// </summary>
        private void clearGraphPoints()
        {
            tuningClock.Stop();
            Suspend();
            foreach (Series s1 in VelocityChart.Series)
            {
                s1.Points.Clear();
            }
            Resume();
        }

        private void clearGraph_Click(object sender, EventArgs e)
        {
            clearGraphPoints();
        }

        /// <summary>
        /// Pausing stops only graphTimer. Velocity events keep filling GraphVelocities, so on
        /// resume every queued sample is drawn at once and the sandbox trimming then runs over
        /// them.
        /// </summary>
        private void playPause_Click(object sender, EventArgs e)
        {
            if (playPauseState == 0)
            {
                graphTimer.Stop();
                playPauseState = 1;
                using (playPause.Image)
                    playPause.Image = playImage;
            }
            else if (playPauseState == 1)
            {
                graphTimer.Start();
                playPauseState = 0;
                using (playPause.Image)
                    playPause.Image = pauseImage;
            }
        }

        /// <summary>
        /// Red marks a field that was edited but not yet sent to the channel; green marks one that
        /// was sent. Any other color string leaves the field unchanged.
        /// </summary>
        private void ChangeColor(TextBox toChange, string color)
        {
            //'#d8f6d3','#fcdede'
            //PaleGreen : MistyRose

            if (color == "green") toChange.BackColor = System.Drawing.Color.PaleGreen;
            if (color == "red") toChange.BackColor = System.Drawing.Color.MistyRose;
        }

        /// <summary>
        /// finalizeParameters writes each field to the channel in its own try, so one field that
        /// does not parse or is rejected doesn't stop the rest. The rescale factor is written
        /// first, and only fields that are written successfully turn green.
        /// </summary>
        private void finalizeParameters()
        {
            try
            {
                motor.RescaleFactor = double.Parse(rescaleText.Text);
                ChangeColor(rescaleText, "green");
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error confirming rescale factor: " + exp.Message);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error confirming rescale factor: " + exp.Message);
            }

            try
            {
                motor.Kp = double.Parse(kpText.Text);
                ChangeColor(kpText, "green");
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error confirming Kp: " + exp.Message);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error confirming Kp: " + exp.Message);
            }

            try
            {
                motor.Ki = double.Parse(kiText.Text);
                ChangeColor(kiText, "green");
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error confirming Ki: " + exp.Message);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error confirming Ki: " + exp.Message);
            }

            try
            {
                motor.Kd = double.Parse(kdText.Text);
                ChangeColor(kdText, "green");
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error confirming Kd: " + exp.Message);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error confirming Kd: " + exp.Message);
            }

            try
            {
                motor.Acceleration = double.Parse(accelerationText.Text);
                ChangeColor(accelerationText, "green");
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error confirming acceleration: " + exp.Message);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error confirming acceleration: " + exp.Message);
            }

            try
            {
                motor.DeadBand = double.Parse(deadBandText.Text);
                ChangeColor(deadBandText, "green");
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error confirming deadband: " + exp.Message);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error confirming deadband: " + exp.Message);
            }

            // In sandbox mode this reads only the graph length. In tuning mode it re-reads the
            // interval and step, sets the timer and axes, and enables the run buttons.
            try
            {
                if (appMode == Mode.SANDBOX)
                    dataPoints = int.Parse(dataPointsText.Text);
                if (appMode == Mode.TUNE)
                {
                    tuningInterval = double.Parse(intervalTxt.Text);
                    intervalTimer.Interval = (tuningInterval * 1000);
                    tuningRun.Enabled = true;
                    tuningGraphReset.Enabled = true;
                    foreach (ChartArea area in VelocityChart.ChartAreas)
                        area.AxisX.Maximum = double.Parse(intervalTxt.Text) * chartScale;
                    tuningVelocity = double.Parse(tuneVelocityTxt.Text);
                }
            }
            catch (PhidgetException exp)
            {
                // Any failure in this block resets both the interval and the step size to 1 and
                // writes "1" into both fields.
                errorBox.addMessage("Error confirming parameters: " + exp.Message);
                tuningInterval = 1;
                tuningVelocity = 1;
                intervalTxt.Text = "1";
                tuneVelocityTxt.Text = "1";
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error confirming parameters: " + exp.Message);
                tuningInterval = 1;
                tuningVelocity = 1;
                intervalTxt.Text = "1";
                tuneVelocityTxt.Text = "1";
            }
        }

        /// <summary>
        /// The gains, acceleration and deadband share one try, so the first failure skips the
        /// writes after it. The rescale factor is written next, and then all the fields are
        /// refreshed from the channel.
        /// </summary>
        private void updateRescaleFactor()
        {
            try
            {
                motor.Kp = double.Parse(kpText.Text);
                motor.Ki = double.Parse(kiText.Text);
                motor.Kd = double.Parse(kdText.Text);
                motor.Acceleration = double.Parse(accelerationText.Text);
                motor.DeadBand = double.Parse(deadBandText.Text);
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Issue setting parameters: " + exp.Message);

            }
            catch (Exception exp)
            {
                errorBox.addMessage("Issue setting parameters: " + exp.Message);

            }

            // Text that is not a number leaves the rescale factor as it is, with no message.
            if (double.TryParse(rescaleText.Text, out double val))
            {
                try
                {
                    motor.RescaleFactor = val;
                }
                catch (Exception exp)
                {
                    errorBox.addMessage("Error setting rescale factor: " + exp.Message);
                    rescaleText.Text = motor.RescaleFactor.ToString();
                }
            }

            updateRescaleProperties(motor);
        }

        /// <summary>
        /// Any key marks the field red as unsent. Enter sends the value and marks it green; a write
        /// that fails is reported in the error box.
        /// </summary>
        private void rescaleText_KeyDown(object sender, KeyEventArgs e)
        {
            ChangeColor(rescaleText, "red");

            if (e.KeyCode == Keys.Enter)
            {
                // SuppressKeyPress keeps the Enter from reaching the text box, so it neither beeps
                // nor adds a character.
                e.SuppressKeyPress = true;
                updateRescaleFactor();
                ChangeColor(rescaleText, "green");
            }

        }
        /// <summary>
        /// OK takes the factor computed by the helper and applies it. Abort is the helper's way of
        /// signalling that its input was not a number.
        /// </summary>
        private void rescaleCalcBtn_Click(object sender, EventArgs e)
        {
            DialogResult result = rescaleHelper.ShowDialog();

            if (result == DialogResult.OK)
            {
                rescaleText.Text = rescaleHelper.rescaleFactor.ToString();

                updateRescaleFactor();
                ChangeColor(rescaleText, "green");
            }
            else if(result == DialogResult.Abort)
            {
                errorBox.addMessage("Error setting rescale factor, rescale factor must be a double.");
            }
        }

        /// <summary>
        /// updateDeadband ignores text that does not parse. A rejected value is reported and the
        /// field is reset from the channel. Any attempt also locks the encoder/hall choice.
        /// </summary>
        private void updateDeadband()
        {
            if (double.TryParse(deadBandText.Text, out double val))
            {
                try
                {
                    hallSensorBox.Enabled = false;
                    motor.DeadBand = val;
                }
                catch (Exception exp)
                {
                    errorBox.addMessage("Error setting deadband: " + exp.Message);
                    deadBandText.Text = motor.DeadBand.ToString();
                }
            }
        }

        private void deadBandText_KeyDown(object sender, KeyEventArgs e)
        {
            ChangeColor(deadBandText, "red");

            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                updateDeadband();
                ChangeColor(deadBandText, "green");
            }
        }

        /// <summary>
        /// The fields are sent first, so the device engages with what is on screen. Disengaging
        /// during tuning also ends any run in progress and re-enables the run buttons.
        /// </summary>
        private void setEngaged_Click(object sender, EventArgs e)
        {
            try
            {
                finalizeParameters();
                if (motor.Engaged)
                {
                    motor.Engaged = false;
                    setEngaged.Text = "Engage Motor";
                    if (appMode == Mode.TUNE)

                    {
                        tuningflag = false;
                        tuningClock.Stop();
                        tuningClock.Reset();
                        tuningGraphTimer.Stop();
                        intervalTimer.Stop();
                        tuningRun.Enabled = true;
                        tuningGraphReset.Enabled = true;
                    }
                }
                else
                {
                    motor.Engaged = true;
                    // Engaging locks the encoder/hall choice. It is enabled again on the next
                    // attach of a device that shows it.
                    hallSensorBox.Enabled = false;
                    setEngaged.Text = "Disengage Motor";
                }
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error setting engaged: " + exp.Message);
            }
        }

        private void targetVelocityText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                setTargetVelocity();
            }
        }

        private void setTargetVelocity()
        {
            try
            {
                finalizeParameters();
                // The current target is saved first; the graph timers compare queued targets
                // against lastTargetVelocity to draw the step edge.
                lastTargetVelocity = motor.TargetVelocity;
                motor.TargetVelocity = Convert.ToDouble(targetVelocityText.Text);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error setting target Velocity: " + exp.Message);
            }
        }

        private void accelerationText_KeyDown(object sender, KeyEventArgs e)
        {
            ChangeColor(accelerationText, "red");

            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                setAcceleration();
                ChangeColor(accelerationText, "green");
            }
        }

        /// <summary>
        /// setAcceleration, like setKp, setKi and setKd below, locks the encoder/hall choice first.
        /// On any failure, including text that does not parse, it refills the field with the
        /// channel's current value.
        /// </summary>
        private void setAcceleration()
        {
            try
            {
                hallSensorBox.Enabled = false;
                motor.Acceleration = Convert.ToDouble(accelerationText.Text);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error setting acceleration: " + exp.Message);
                accelerationText.Text = motor.Acceleration.ToString();
            }
        }

        private void kpText_KeyDown(object sender, KeyEventArgs e)
        {
            ChangeColor(kpText, "red");

            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                setKp();
                ChangeColor(kpText, "green");
            }
        }

        private void setKp()
        {
            try
            {
                hallSensorBox.Enabled = false;
                motor.Kp = Convert.ToDouble(kpText.Text);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error setting Kp: " + exp.Message);
                kpText.Text = motor.Kp.ToString();
            }
        }

        private void kiText_KeyDown(object sender, KeyEventArgs e)
        {
            ChangeColor(kiText, "red");

            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                setKi();
                ChangeColor(kiText, "green");
            }
        }

        /// <summary>
        /// setKi follows the same pattern as setKp, for the integral gain.
        /// </summary>
        private void setKi()
        {
            try
            {
                hallSensorBox.Enabled = false;
                motor.Ki = Convert.ToDouble(kiText.Text);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error setting Ki: " + exp.Message);
                kiText.Text = motor.Ki.ToString();
            }
        }

        private void kdText_KeyDown(object sender, KeyEventArgs e)
        {
            ChangeColor(kdText, "red");

            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                setKd();
                ChangeColor(kdText, "green");
            }
        }

        /// <summary>
        /// setKd follows the same pattern as setKp, for the derivative gain.
        /// </summary>
        private void setKd()
        {
            try
            {
                hallSensorBox.Enabled = false;
                motor.Kd = Convert.ToDouble(kdText.Text);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error setting Kd: " + exp.Message);
                kdText.Text = motor.Kd.ToString();
            }
        }
        /// <summary>
        /// The trackbar already limits the value to 1..60, and the 60 cap is applied again before
        /// the length is stored. The value is also saved to the user settings along with a flag
        /// saying it has been set.
        /// </summary>
        private void dataPointsTrk_Scroll(object sender, EventArgs e)
        {
            dataPointsText.Text = dataPointsTrk.Value.ToString();
            if (int.TryParse(dataPointsText.Text, out int val) && val > 0)
            {
                if (val > 60)
                {
                    val = 60;
                    dataPointsText.Text = val.ToString();
                }
                dataPoints = val;

                //save value
                Properties.Settings.Default.dataPoints = val;
                Properties.Settings.Default.isDataPointsSet = true;
                Properties.Settings.Default.Save();
            }
        }


        /// <summary>
        /// Unchecked selects hall sensor positioning and checked selects the encoder. On the switch
        /// to hall, acceleration ÷ rescale factor is compared with MaxAcceleration; for example,
        /// 100 ÷ 0.1 = 1000 is over a maximum of 500, so the field becomes "500". Only the text is
        /// changed here, not the channel's acceleration.
        /// </summary>
        private void hallSensorBox_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (hallSensorBox.Checked == false)
                {
                    motor.PositionType = Phidget22.PositionType.HallSensor;
                    bool velocityLimitTooSmall = false;

                    if (((double.Parse(accelerationText.Text) / motor.RescaleFactor) > motor.MaxAcceleration))
                    {
                        accelerationText.Text = motor.MaxAcceleration.ToString();
                        velocityLimitTooSmall = true;
                    }

                    if (velocityLimitTooSmall)
                    {
                        errorBox.addMessage("Acceleration exceeds limit in Hall effect mode and has been clipped.");
                    }
                }
                else
                {
                    motor.PositionType = Phidget22.PositionType.Encoder;
                }
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error setting position type: " + exp.Message);
            }
        }


        /// <summary>
        /// ValueChanged fires for changes made by code too, such as attach, populate and updateGUI,
        /// so those also write the current limit to the channel.
        /// </summary>
        private void currentLimitText_ValueChanged(object sender, EventArgs e)
        {
            setCurrentLimit();
        }

        private void currentLimitText_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                setCurrentLimit();
            }
        }

        /// <summary>
        /// setCurrentLimit catches only PhidgetException; a rejected limit is reported in the error
        /// box.
        /// </summary>
        private void setCurrentLimit()
        {
            try
            {
                motor.CurrentLimit = Convert.ToDouble(currentLimitText.Value);
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error setting current limit " + exp.Message);
            }
        }

        /// <summary>
        /// Like the current limit, the surge limit is sent on every value change and again on
        /// Enter.
        /// </summary>
        private void surgeTxt_ValueChanged(object sender, EventArgs e)
        {
            setSurge();
        }

        private void surgeTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                setSurge();
            }
        }

        private void setSurge()
        {
            try
            {
                motor.SurgeCurrentLimit = Convert.ToDouble(surgeTxt.Value);
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Error setting surge current limit: " + exp.Message);
            }
        }

        /// <summary>
        /// After a bad inductance measurement the channel is closed, so Enter reopens it, and
        /// motor_attach writes the typed inductance. Otherwise Enter writes the inductance straight
        /// to the open channel.
        /// </summary>
        private void inductanceTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;

                if (userInductanceFlag)
                {
                    motor.Open();
                    return;
                }
                else
                {
                    setInductance();
                }
            }
        }

        private void inductanceSet_Click(object sender, EventArgs e)
        {
            if (userInductanceFlag)
            {
                motor.Open();
                return;
            }
            else
            {
                setInductance();
            }
        }

        private void setInductance()
        {
            try
            {
                motor.Inductance = double.Parse(inductanceTxt.Text);
            }
            catch (Exception ex)
            {
                errorBox.addMessage("Error setting inductance: " + ex.Message);
            }
        }

        /// <summary>
        /// The check box state is copied straight to FailsafeBrakingEnabled, and a failure is
        /// reported without unchecking the box.
        /// </summary>
        private void failsafeBrakeChk_CheckedChanged(object sender, EventArgs e)
        {
            try
            {
                if (failsafeBrakeChk.Checked)
                {
                    motor.FailsafeBrakingEnabled = true;
                }
                else
                {
                    motor.FailsafeBrakingEnabled = false;
                }
            }
            catch (Exception ex)
            {
                errorBox.addMessage("Error setting failsafe braking: " + ex.Message);
            }
        }

        private void failsafeCurrentSet_Click(object sender, EventArgs e)
        {
            setFailsafeCurrent();
        }

        private void failsafeCurrentTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                setFailsafeCurrent();
            }
        }

        /// <summary>
        /// setFailsafeCurrent parses the field and writes it. Both a parse failure and a rejected
        /// value end up as the same error message.
        /// </summary>
        private void setFailsafeCurrent()
        {
            try
            {
                motor.FailsafeCurrentLimit = double.Parse(failsafeCurrentTxt.Text);
            }
            catch (Exception ex)
            {
                errorBox.addMessage("Error setting current: " + ex.Message);
            }
        }

        private void textFieldSelectAll(Object sender, EventArgs e)
        {
            if (selectAllOnClick == true)
            {
                ((TextBox)sender).SelectAll();
            }
        }

        /// <summary>
        /// velocityUpdateTimer runs only in tuning mode, where graphTimer is stopped, so it keeps
        /// the status labels updating every 50 ms.
        /// </summary>
        private void velocityUpdateTimer_Tick(object sender, EventArgs e)
        {
            velocityUpdateTimer.Stop();
            velocityLabel.Text = internalVelocity.ToString("F3");
            dutyCycleLabel.Text = internalDutyCycle.ToString("F3");
            velocityUpdateTimer.Start();
        }

        /// <summary>
        /// Switching tabs resets the state the other mode depends on. Both directions drain the
        /// sample queue so that samples from the old mode are never drawn in the new one.
        /// </summary>
        private void modeTab_SelectedIndexChanged(object sender, EventArgs e)
        {
            double[] temp;
            switch (modeTab.SelectedIndex)
            {
                // Leaving tuning ends a run in progress (its target back to zero, its queued
                // samples dropped), removes the run series, disengages the motor, and returns the
                // axes and zoom to automatic.
                case 0: //Basic
                    tuningflag = false;
                    tuningGraphTimer.Stop();
                    intervalTimer.Stop();
                    tuningClock.Reset();
                    motor.TargetVelocity = 0;
                    while (GraphVelocities.Count > 0)
                        GraphVelocities.TryDequeue(out temp);
                    clearGraphPoints();

                    //reset pauseplay button
                    playPauseState = 0;
                    using (playPause.Image)
                        playPause.Image = pauseImage;

                    //show pause play button
                    playPause.Visible = true;

                    // Passing -1 hides and re-checks all nine run check boxes.
                    enableCheckControls(-1);
                    //Fix for chart bug
                    foreach (Series series in VelocitySeries)
                        VelocityChart.Series.Remove(series);

                    if (expectedVelocityFlag)
                    {
                        foreach (Series series in errorSeries)
                            VelocityChart.Series.Remove(series);
                    }

                    foreach (Series series in dutyCycleSeries)
                        VelocityChart.Series.Remove(series);

                    // Only VelocitySeries is emptied here. The other two lists keep their entries
                    // until tuningGraphClear runs on the next switch to tuning, which clears all
                    // three.
                    VelocitySeries.Clear();
                    instanceIndex = 0;

                    //Restart Graph Timer
                    graphTimer.Start();

                    setEngaged.Enabled = true;
                    // The motor is always disengaged when returning to the sandbox, and the engage
                    // button text is set to match.
                    motor.Engaged = false;
                    setEngaged.Text = "Engage Motor";

                    appMode = Mode.SANDBOX;

                    foreach (ChartArea area in VelocityChart.ChartAreas)
                        area.AxisX.Maximum = Double.NaN;

                    targetVelocityText.Enabled = true;
                    VelocityChart.Series["MotorVelocity"].Enabled = true;
                    VelocityChart.Series["Error"].Enabled = true;
                    VelocityChart.Series["Duty Cycle"].Enabled = true;

                    motorVelocitySeriesCheck.Visible = true;
                    errorCheck.Visible = true;
                    dutyCycleCheck.Visible = true;


                    FZoomLevel = 0;
                    VelocityChart.ChartAreas[0].AxisX.ScaleView.ZoomReset();
                    VelocityChart.ChartAreas[1].AxisX.ScaleView.ZoomReset();
                    VelocityChart.ChartAreas[2].AxisX.ScaleView.ZoomReset();
                    velocityUpdateTimer.Stop();
                    break;

                // Selecting the tuning tab engages the motor right away with target 0, fixes the X
                // axis at interval × chartScale, and hides the live series and their check boxes
                // until a run starts.
                case 1: //Tuner
                    hallSensorBox.Enabled = false;
                    tuningGraphClear();

                    // pausePlaying
                    graphTimer.Stop();

                    playPause.Visible = false;
                    try
                    {
                        clearGraphPoints();
                    }
                    catch (PhidgetException exp)
                    {
                        errorBox.addMessage("Error zeroing Velocity" + exp.Message);
                    }
                    // The target is set to zero before engaging, so the motor holds still until a
                    // run writes the step size.
                    motor.TargetVelocity = 0;

                    motor.Engaged = true;
                    setEngaged.Text = "Disengage Motor";
                    appMode = Mode.TUNE;

                    foreach (ChartArea area in VelocityChart.ChartAreas)
                        area.AxisX.Maximum = double.Parse(intervalTxt.Text) * chartScale;

                    targetVelocityText.Enabled = false;
                    VelocityChart.Series["MotorVelocity"].Enabled = false;
                    VelocityChart.Series["Error"].Enabled = false;
                    VelocityChart.Series["Duty Cycle"].Enabled = false;

                    motorVelocitySeriesCheck.Visible = false;
                    errorCheck.Visible = false;
                    dutyCycleCheck.Visible = false;

                    intervalSet.Enabled = true;
                    intervalTxt.Enabled = true;
                    tuneVelocitySet.Enabled = true;
                    tuneVelocityTxt.Enabled = true;

                    while (GraphVelocities.Count > 0)
                        GraphVelocities.TryDequeue(out temp);

                    velocityUpdateTimer.Start();
                    break;
            }
        }

        private void intervalSet_Click(object sender, EventArgs e)
        {
            setInterval();
        }

        private void intervalTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                setInterval();
            }
        }

        /// <summary>
        /// setInterval accepts only intervals of at least 1 s. Smaller values get a message and the
        /// previous interval is kept. If the text does not parse, the field is refilled with the
        /// current tuningInterval, which is -1 if no interval was ever accepted.
        /// </summary>
        private void setInterval()
        {
            Suspend();

            try
            {
                if (double.Parse(intervalTxt.Text) >= 1)
                {
                    tuningInterval = double.Parse(intervalTxt.Text);

                    intervalTimer.Interval = (tuningInterval * 1000);
                    // The run and clear buttons are enabled here only if no run is currently
                    // timing.
                    if (!tuningClock.IsRunning)
                    {
                        tuningRun.Enabled = true;
                        tuningGraphReset.Enabled = true;
                    }

                    foreach (ChartArea area in VelocityChart.ChartAreas)
                    {
                        area.AxisX.Maximum = double.Parse(intervalTxt.Text) * chartScale;
                    }

                    
                }
                else
                {
                    errorBox.addMessage("Test interval must be > 0 seconds!");
                }

            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error setting interval: " + exp.Message);
                intervalTxt.Text = tuningInterval.ToString();
            }

            Resume();
        }

        private void tuneVelocitySet_Click(object sender, EventArgs e)
        {
            setTuneVelocity();
        }

        private void tuneVelocityTxt_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
            {
                e.SuppressKeyPress = true;
                setTuneVelocity();
            }
        }

        /// <summary>
        /// setTuneVelocity stores the step size for the next run without touching the motor. Text
        /// that does not parse is replaced with the current tuningVelocity.
        /// </summary>
        private void setTuneVelocity()
        {
            try
            {
                tuningVelocity = double.Parse(tuneVelocityTxt.Text);
            }
            catch (Exception exp)
            {
                errorBox.addMessage("Error setting Velocity step: " + exp.Message);
                tuneVelocityTxt.Text = tuningVelocity.ToString();
            }
        }

        private void tuningRun_Click(object sender, EventArgs e)
        {
            try
            {
                finalizeParameters();
            }
            catch (Exception)
            {
                errorBox.addMessage("Step size not set.");
                return;
            }

            // Interval and step editing stay locked until the run ends and SafeEnable or a clear
            // enables them again.
            intervalSet.Enabled = false;
            intervalTxt.Enabled = false;
            tuneVelocitySet.Enabled = false;
            tuneVelocityTxt.Enabled = false;

            double[] temp;
            while (GraphVelocities.Count > 0)
                GraphVelocities.TryDequeue(out temp);

            // Only the run's own series are kept between runs, so the shared target and expected
            // velocity traces are cleared and start from this run's samples.
            VelocityChart.Series["ExpectedVelocity"].Points.Clear();
            VelocityChart.Series["TargetVelocity"].Points.Clear();

            // On the fifth run seriesName is "Run 4" and instanceIndex becomes 5, so (5 − 1) % 3 =
            // 1 relabels the row 1 boxes as "Run 4 …".
            seriesName = "Run " + instanceIndex;
            instanceIndex++;


            switch ((instanceIndex - 1) % 3)
            {
                case 0:
                    run0Vel.Text = "Run " + (instanceIndex - 1) + " Velocity";
                    run0Err.Text = "Run " + (instanceIndex - 1) + " Error";
                    run0Dty.Text = "Run " + (instanceIndex - 1) + " Duty Cycle";
                    break;
                case 1:
                    run1Vel.Text = "Run " + (instanceIndex - 1) + " Velocity";
                    run1Err.Text = "Run " + (instanceIndex - 1) + " Error";
                    run1Dty.Text = "Run " + (instanceIndex - 1) + " Duty Cycle";
                    break;
                case 2:
                    run2Vel.Text = "Run " + (instanceIndex - 1) + " Velocity";
                    run2Err.Text = "Run " + (instanceIndex - 1) + " Error";
                    run2Dty.Text = "Run " + (instanceIndex - 1) + " Duty Cycle";
                    break;
            }



            // Only indexes 1 to 3 show a new row. From the fourth run on all three rows are
            // already visible, and only their labels change.
            enableCheckControls(instanceIndex);

            // When three runs are kept, the oldest run's three series are removed from the chart
            // and from the lists before the new run is added, so at most three remain.
            if (VelocitySeries.Count >= 3)
            {
                VelocityChart.Series.Remove(VelocitySeries[0]);
                VelocityChart.Series.Remove(errorSeries[0]);
                VelocityChart.Series.Remove(dutyCycleSeries[0]);

                VelocitySeries.RemoveAt(0);
                errorSeries.RemoveAt(0);
                dutyCycleSeries.RemoveAt(0);
            }

            Series SeriesVelocity = new Series("Velocity " + seriesName);
            Series SeriesError = new Series("Error " + seriesName);
            Series SeriesDutyCycle = new Series("Duty Cycle " + seriesName);
            SeriesVelocity.Legend = VelocityChart.Legends[0].Name;
            SeriesError.Legend = VelocityChart.Legends[1].Name;
            SeriesDutyCycle.Legend = VelocityChart.Legends[2].Name;
            SeriesVelocity.ChartType = SeriesChartType.Line;
            SeriesError.ChartType = SeriesChartType.Line;
            SeriesDutyCycle.ChartType = SeriesChartType.Line;
            VelocitySeries.Add(SeriesVelocity);
            errorSeries.Add(SeriesError);
            dutyCycleSeries.Add(SeriesDutyCycle);

            // Find returns the series just created, which is then placed on the chart. The error
            // and duty cycle series are moved to the second and third areas.
            VelocityChart.Series.Add(VelocitySeries.Find(x => x.Name == "Velocity " + seriesName));
            if (expectedVelocityFlag)
            {
                VelocityChart.Series.Add(errorSeries.Find(x => x.Name == "Error " + seriesName));
                VelocityChart.Series["Error " + seriesName].ChartArea = VelocityChart.ChartAreas[1].Name;
            }
            VelocityChart.Series.Add(dutyCycleSeries.Find(x => x.Name == "Duty Cycle " + seriesName));
            VelocityChart.Series["Duty Cycle " + seriesName].ChartArea = VelocityChart.ChartAreas[2].Name;

            // Colors are given oldest first, each 68 lower than the last. With three runs the
            // oldest velocity series is red 255, then 187, and the newest 119; the error (green)
            // and duty cycle (blue) series follow the same steps.
            int cRed = 255;
            int cGreen = 255;
            int cBlue = 255;
            foreach (Series series in VelocitySeries)
            {
                VelocityChart.Series[series.Name].Color = Color.FromArgb(cRed, 0, 0);
                cRed -= 68;
                VelocityChart.Series[series.Name].BorderWidth = 3;
            }

            if (expectedVelocityFlag)
            {
                foreach (Series series in errorSeries)
                {
                    VelocityChart.Series[series.Name].Color = Color.FromArgb(0, cGreen, 0);
                    cGreen -= 68;
                    VelocityChart.Series[series.Name].BorderWidth = 3;
                }
            }

            foreach (Series series in dutyCycleSeries)
            {
                VelocityChart.Series[series.Name].Color = Color.FromArgb(0, 0, cBlue);
                cBlue -= 68;
                VelocityChart.Series[series.Name].BorderWidth = 3;
            }

            // The graph timer and clock start before the target write. If the step is rejected,
            // both are undone and the tuning controls are enabled again.
            tuningGraphTimer.Start();
            tuningClock.Start();
            try
            {
                motor.TargetVelocity = tuningVelocity;
            }
            catch (PhidgetException exp)
            {
                errorBox.addMessage("Invalid Velocity: " + exp.Message);
                tuningGraphTimer.Stop();
                tuningClock.Reset();
                SafeEnable(true);
                return;
            }



            // From here the run is recording. intervalTimer counts the first interval, after which
            // it sets the target back to zero.
            tuningRun.Enabled = false;
            tuningGraphReset.Enabled = false;
            tuningflag = true;
            intervalTimer.Start();
        }

        private void tuningGraphReset_Click(object sender, EventArgs e)
        {
            // recheckTraces runs before the run series are removed, because each box's handler
            // looks up its series by name when its Checked value changes.
            recheckTraces();
            tuningGraphClear();
        }

        private void recheckTraces()
        {
            foreach (CheckBox check in graphTraces)
            {
                if (!check.Checked)
                    check.Checked = true;
            }

        }
        /// <summary>
        /// tuningGraphClear clears all runs, the run counter, the labels, the zoom and the timers,
        /// then sets the target to zero and enables the run button again.
        /// </summary>
        private void tuningGraphClear()
        {
            Suspend();
            clearGraphPoints();
            enableCheckControls(-1);

            foreach (Series series in VelocitySeries)
                VelocityChart.Series.Remove(series);
            foreach (Series series in errorSeries)
                VelocityChart.Series.Remove(series);
            foreach (Series series in dutyCycleSeries)
                VelocityChart.Series.Remove(series);

            VelocitySeries.Clear();
            errorSeries.Clear();
            dutyCycleSeries.Clear();

            instanceIndex = 0;
            intervalSet.Enabled = true;
            intervalTxt.Enabled = true;
            tuneVelocitySet.Enabled = true;
            tuneVelocityTxt.Enabled = true;
            tuningflag = false;

            tuningClock.Stop();
            tuningClock.Reset();

            tuningGraphTimer.Stop();
            intervalTimer.Stop();

            run0Vel.Text = "Run 0 Velocity";
            run0Err.Text = "Run 0 Error";
            run0Dty.Text = "Run 0 Duty Cycle";
            run1Vel.Text = "Run 1 Velocity";
            run1Err.Text = "Run 1 Error";
            run1Dty.Text = "Run 1 Duty Cycle";
            run2Vel.Text = "Run 2 Velocity";
            run2Err.Text = "Run 2 Error";
            run2Dty.Text = "Run 2 Duty Cycle";

            FZoomLevel = 0;
            VelocityChart.ChartAreas[0].AxisX.ScaleView.ZoomReset();
            VelocityChart.ChartAreas[1].AxisX.ScaleView.ZoomReset();
            VelocityChart.ChartAreas[2].AxisX.ScaleView.ZoomReset();

            motor.TargetVelocity = 0;

            Resume();
            tuningRun.Enabled = true;
        }

        /// <summary>
        /// intervalTimer_Tick runs in two phases on a thread-pool thread. If the target is nonzero
        /// and at least the deadband, it is set to zero and the timer starts for a second interval.
        /// On the next tick the target is within the deadband, so the run ends. A step smaller than
        /// the deadband, such as 0.2 with a deadband of 0.5, ends the run after the first interval.
        /// </summary>
        private void intervalTimer_Tick(object sender, EventArgs e)
        {
            intervalTimer.Stop();

            if (motor.TargetVelocity != 0 && Math.Abs(motor.TargetVelocity) >= motor.DeadBand)
            {
                motor.TargetVelocity = 0;
                intervalTimer.Start();
            }
            else if (Math.Abs(motor.TargetVelocity) <= motor.DeadBand)
            {
                tuningflag = false;
                tuningClock.Stop();
                tuningClock.Reset();
                tuningGraphTimer.Stop();

                // A separate thread calls SafeEnable, which marshals itself onto the controls'
                // thread through Invoke.
                Thread thread = new Thread(() => SafeEnable(true));
                thread.Start();
            }
        }

        /// <summary>
        /// Called off the UI thread, SafeEnable runs itself again through Invoke on the controls'
        /// thread, once for each listed control. On that thread it enables the run, clear, interval
        /// and step controls.
        /// </summary>
        public void SafeEnable(bool state)
        {
            if (tuningRun.InvokeRequired)
            {
                Action action = () => SafeEnable(state);
                tuningRun.Invoke(action);
                intervalSet.Invoke(action);
                intervalTxt.Invoke(action);
                tuneVelocitySet.Invoke(action);
                tuneVelocityTxt.Invoke(action);
            }
            else
            {
                tuningRun.Enabled = true;
                tuningGraphReset.Enabled = true;
                intervalSet.Enabled = true;
                intervalTxt.Enabled = true;
                tuneVelocitySet.Enabled = true;
                tuneVelocityTxt.Enabled = true;
            }
        }

        /// <summary>
        /// Samples go to the newest run's series: index instanceIndex − 1 while fewer than three
        /// runs exist, and otherwise index 2, because the lists are capped at three with the newest
        /// last. When a run ends, the next tick enables the run buttons.
        /// </summary>
        private void tuningGraphTimer_Tick(object sender, EventArgs e)
        {
            try
            {
                Suspend();

                double[] values;
                while (GraphVelocities.TryDequeue(out values))
                {

                    if (instanceIndex < 3)
                        VelocityChart.Series[VelocitySeries[instanceIndex - 1].Name].Points.AddXY(values[0], values[1]);
                    else
                        VelocityChart.Series[VelocitySeries[2].Name].Points.AddXY(values[0], values[1]);


                    if (values[2] != lastTargetVelocity)
                    {
                        VelocityChart.Series["TargetVelocity"].Points.AddXY(values[0], lastTargetVelocity);
                        lastTargetVelocity = values[2];
                    }
                    VelocityChart.Series["TargetVelocity"].Points.AddXY(values[0], values[2]);

                    if (expectedVelocityFlag)
                    {
                        if (instanceIndex < 3)
                        {
                            // In tuning the error is expected minus measured, and the duty cycle
                            // is at index 4 of the five-value sample.
                            VelocityChart.Series[errorSeries[instanceIndex - 1].Name].Points.AddXY(values[0], values[3] - values[1]);
                            VelocityChart.Series[dutyCycleSeries[instanceIndex - 1].Name].Points.AddXY(values[0], values[4]);
                            VelocityChart.Series["ExpectedVelocity"].Points.AddXY(values[0], values[3]);
                        }
                        else
                        {
                            VelocityChart.Series[errorSeries[2].Name].Points.AddXY(values[0], values[3] - values[1]);
                            VelocityChart.Series[dutyCycleSeries[2].Name].Points.AddXY(values[0], values[4]);
                            VelocityChart.Series["ExpectedVelocity"].Points.AddXY(values[0], values[3]);
                        }
                    }
                    else
                    {
                        if (instanceIndex < 3)
                        {
                            VelocityChart.Series[dutyCycleSeries[instanceIndex - 1].Name].Points.AddXY(values[0], values[3]);
                            
                        }
                        else
                        {
                            VelocityChart.Series[dutyCycleSeries[2].Name].Points.AddXY(values[0], values[3]);
                           
                        }
                    }
                }
            }
            catch (Exception exp)
            {
                errorBox.addMessage(exp.Message);
            }
            finally
            {
                Resume();
            }

            if (!tuningflag)
            {
                tuningRun.Enabled = true;
                tuningGraphReset.Enabled = true;
            }
        }

        /// <summary>
        /// enableCheckControls maps an index to a row: -1 hides and re-checks all rows, and 1, 2 or
        /// 3 show row 0, 1 or 2. The error box in a row is shown only when error series exist.
        /// </summary>
        private void enableCheckControls(int index)
        {
            switch (index)
            {
                case -1:
                    run0Vel.Visible = false;
                    run0Err.Visible = false;
                    run0Dty.Visible = false;
                    run1Vel.Visible = false;
                    run1Err.Visible = false;
                    run1Dty.Visible = false;
                    run2Vel.Visible = false;
                    run2Err.Visible = false;
                    run2Dty.Visible = false;

                    run0Vel.Checked = true;
                    run0Err.Checked = true;
                    run0Dty.Checked = true;
                    run1Vel.Checked = true;
                    run1Err.Checked = true;
                    run1Dty.Checked = true;
                    run2Vel.Checked = true;
                    run2Err.Checked = true;
                    run2Dty.Checked = true;
                    break;

                case 1:
                    run0Vel.Visible = true;
                    if (expectedVelocityFlag)
                        run0Err.Visible = true;
                    run0Dty.Visible = true;
                    break;

                case 2:
                    run1Vel.Visible = true;
                    if (expectedVelocityFlag)
                        run1Err.Visible = true;
                    run1Dty.Visible = true;
                    break;

                case 3:
                    run2Vel.Visible = true;
                    if (expectedVelocityFlag)
                        run2Err.Visible = true;
                    run2Dty.Visible = true;
                    break;

                case 0:
                    break;
            }
        }

        private void targetVelocitySeriesCheck_CheckedChanged(object sender, EventArgs e)
        {
            VelocityChart.Series["TargetVelocity"].Enabled = targetVelocitySeriesCheck.Checked;
        }

        private void motorVelocitySeriesCheck_CheckedChanged(object sender, EventArgs e)
        {
            VelocityChart.Series["MotorVelocity"].Enabled = motorVelocitySeriesCheck.Checked;
        }

        private void errorCheck_CheckedChanged(object sender, EventArgs e)
        {
            VelocityChart.Series["Error"].Enabled = errorCheck.Checked;
        }

        private void dutyCycleCheck_CheckedChanged(object sender, EventArgs e)
        {
            VelocityChart.Series["Duty Cycle"].Enabled = dutyCycleCheck.Checked;
        }

        /// <summary>
        /// Row 0 shows the kept run whose number mod 3 is 0, found from instanceIndex. For example,
        /// with instanceIndex 5 (runs 2 to 4 kept), 5 % 3 = 2 gives run 5 − 2 = 3, so "Velocity Run
        /// 3" is toggled.
        /// </summary>
        private void run0Vel_CheckedChanged(object sender, EventArgs e)
        {
            if (instanceIndex == 0)
                VelocityChart.Series["Velocity Run 0"].Enabled = run0Vel.Checked;
            else
                switch ((instanceIndex) % 3)
                {
                    case 0:
                        VelocityChart.Series["Velocity Run " + (instanceIndex - 3)].Enabled = run0Vel.Checked;
                        break;

                    case 1:
                        VelocityChart.Series["Velocity Run " + (instanceIndex - 1)].Enabled = run0Vel.Checked;
                        break;

                    case 2:
                        VelocityChart.Series["Velocity Run " + (instanceIndex - 2)].Enabled = run0Vel.Checked;
                        break;
                }

        }

        private void run0Err_CheckedChanged(object sender, EventArgs e)
        {
            if (instanceIndex == 0)
                VelocityChart.Series["Error Run 0"].Enabled = run0Err.Checked;
            else
                switch ((instanceIndex) % 3)
                {
                    case 0:
                        VelocityChart.Series["Error Run " + (instanceIndex - 3)].Enabled = run0Err.Checked;
                        break;

                    case 1:
                        VelocityChart.Series["Error Run " + (instanceIndex - 1)].Enabled = run0Err.Checked;
                        break;

                    case 2:
                        VelocityChart.Series["Error Run " + (instanceIndex - 2)].Enabled = run0Err.Checked;
                        break;
                }
        }

        private void run0Dty_CheckedChanged(object sender, EventArgs e)
        {
            if (instanceIndex == 0)
                VelocityChart.Series["Duty Cycle Run 0"].Enabled = run0Dty.Checked;
            else
                switch ((instanceIndex) % 3)
                {
                    case 0:
                        VelocityChart.Series["Duty Cycle Run " + (instanceIndex - 3)].Enabled = run0Dty.Checked;
                        break;

                    case 1:
                        VelocityChart.Series["Duty Cycle Run " + (instanceIndex - 1)].Enabled = run0Dty.Checked;
                        break;

                    case 2:
                        VelocityChart.Series["Duty Cycle Run " + (instanceIndex - 2)].Enabled = run0Dty.Checked;
                        break;
                }
        }

        /// <summary>
        /// Row 1 shows the run whose number mod 3 is 1. With instanceIndex 5, 5 % 3 = 2 gives run 5
        /// − 1 = 4.
        /// </summary>
        private void run1Vel_CheckedChanged(object sender, EventArgs e)
        {
            if (instanceIndex == 1)
                VelocityChart.Series["Velocity Run 1"].Enabled = run0Vel.Checked;
            else
                switch ((instanceIndex) % 3)
                {
                    case 0:
                        VelocityChart.Series["Velocity Run " + (instanceIndex - 2)].Enabled = run1Vel.Checked;
                        break;

                    case 1:
                        VelocityChart.Series["Velocity Run " + (instanceIndex - 3)].Enabled = run1Vel.Checked;
                        break;

                    case 2:
                        VelocityChart.Series["Velocity Run " + (instanceIndex - 1)].Enabled = run1Vel.Checked;
                        break;
                }
        }

        private void run1Err_CheckedChanged(object sender, EventArgs e)
        {
            if (instanceIndex == 1)
                VelocityChart.Series["Error Run 1"].Enabled = run1Err.Checked;
            else
                switch ((instanceIndex) % 3)
                {
                    case 0:
                        VelocityChart.Series["Error Run " + (instanceIndex - 2)].Enabled = run1Err.Checked;
                        break;

                    case 1:
                        VelocityChart.Series["Error Run " + (instanceIndex - 3)].Enabled = run1Err.Checked;
                        break;

                    case 2:
                        VelocityChart.Series["Error Run " + (instanceIndex - 1)].Enabled = run1Err.Checked;
                        break;
                }
        }

        private void run1Dty_CheckedChanged(object sender, EventArgs e)
        {
            if (instanceIndex == 1)
                VelocityChart.Series["Duty Cycle Run 1"].Enabled = run1Err.Checked;
            else
                switch ((instanceIndex) % 3)
                {
                    case 0:
                        VelocityChart.Series["Duty Cycle Run " + (instanceIndex - 2)].Enabled = run1Dty.Checked;
                        break;

                    case 1:
                        VelocityChart.Series["Duty Cycle Run " + (instanceIndex - 3)].Enabled = run1Dty.Checked;
                        break;

                    case 2:
                        VelocityChart.Series["Duty Cycle Run " + (instanceIndex - 1)].Enabled = run1Dty.Checked;
                        break;
                }
        }

        /// <summary>
        /// Row 2 shows the run whose number mod 3 is 2. With instanceIndex 5, 5 % 3 = 2 gives run 5
        /// − 3 = 2.
        /// </summary>
        private void run2Vel_CheckedChanged(object sender, EventArgs e)
        {
            if (instanceIndex == 1)
                VelocityChart.Series["Velocity Run 2"].Enabled = run0Vel.Checked;
            else
                switch ((instanceIndex) % 3)
                {
                    case 0:
                        VelocityChart.Series["Velocity Run " + (instanceIndex - 1)].Enabled = run2Vel.Checked;
                        break;

                    case 1:
                        VelocityChart.Series["Velocity Run " + (instanceIndex - 2)].Enabled = run2Vel.Checked;
                        break;

                    case 2:
                        VelocityChart.Series["Velocity Run " + (instanceIndex - 3)].Enabled = run2Vel.Checked;
                        break;
                }
        }

        private void run2Err_CheckedChanged(object sender, EventArgs e)
        {
            if (instanceIndex == 1)
                VelocityChart.Series["Error Run 2"].Enabled = run0Vel.Checked;
            else
                switch ((instanceIndex) % 3)
                {
                    case 0:
                        VelocityChart.Series["Error Run " + (instanceIndex - 1)].Enabled = run2Err.Checked;
                        break;

                    case 1:
                        VelocityChart.Series["Error Run " + (instanceIndex - 2)].Enabled = run2Err.Checked;
                        break;

                    case 2:
                        VelocityChart.Series["Error Run " + (instanceIndex - 3)].Enabled = run2Err.Checked;
                        break;
                }

        }

        private void run2Dty_CheckedChanged(object sender, EventArgs e)
        {
            if (instanceIndex == 1)
                VelocityChart.Series["Duty Cycle Run 2"].Enabled = run0Vel.Checked;
            else
                switch ((instanceIndex) % 3)
                {
                    case 0:
                        VelocityChart.Series["Duty Cycle Run " + (instanceIndex - 1)].Enabled = run2Dty.Checked;
                        break;

                    case 1:
                        VelocityChart.Series["Duty Cycle Run " + (instanceIndex - 2)].Enabled = run2Dty.Checked;
                        break;

                    case 2:
                        VelocityChart.Series["Duty Cycle Run " + (instanceIndex - 3)].Enabled = run2Dty.Checked;
                        break;
                }
        }

        /// <summary>
        /// saveToolStripMenuItem_Click builds a PID_DATA from the fields as they are on screen, not
        /// from the channel, and serializes it to JSON. The chosen path becomes lastMotorData, so
        /// the next attach offers to reload it.
        /// </summary>
        private void saveToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TunerMode mode = TunerMode.VELOCITY;
            double rescaleFactor = double.Parse(rescaleText.Text);
            double kp = double.Parse(kpText.Text);
            double ki = double.Parse(kiText.Text);
            double kd = double.Parse(kdText.Text);
            double acceleration = double.Parse(accelerationText.Text);
            double deadband = double.Parse(deadBandText.Text);
            double currentLimit = (double)currentLimitText.Value;
            double surgeLimit = (double)surgeTxt.Value;

            string serializedData = JsonConvert.SerializeObject(new PID_DATA(mode, rescaleFactor, kp, ki, kd, acceleration, deadband, currentLimit, hallSensorBox.Checked, surgeLimit));


            Stream fileStream;
            SaveFileDialog saveFileDialog = new SaveFileDialog();

            saveFileDialog.Filter = "json files (*.json)|*.json|All Files (*.*)|*.*";
            saveFileDialog.FilterIndex = 1;
            saveFileDialog.RestoreDirectory = true;

            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                if ((fileStream = saveFileDialog.OpenFile()) != null)
                {
                    using (StreamWriter saveFile = new StreamWriter(fileStream))
                    {
                        try
                        {
                            Properties.Settings.Default.lastMotorData = saveFileDialog.FileName;
                            Properties.Settings.Default.Save();

                            string[] split = saveFileDialog.FileName.Split('\\');
                            fileNameLabel.Text = split[split.Length - 1];

                            saveFile.WriteLine(serializedData);

                            saveFile.Close();
                        }
                        catch (Exception ex)
                        {
                            errorBox.addMessage("Error saving parameters: " + ex.Message);
                        }
                    }

                    fileStream.Close();
                }
            }
        }

        /// <summary>
        /// Before reading the file, loadToolStripMenuItem_Click clears lastMotorData and reopens
        /// the channel to reset it. The attach that follows therefore builds defaults instead of
        /// asking about a file, and the file's values are applied after the one-second wait.
        /// </summary>
        private void loadToolStripMenuItem_Click(object sender, EventArgs e)
        {
            setEngaged.Text = "Engage Motor";

            OpenFileDialog openFileDialog1 = new OpenFileDialog();

            openFileDialog1.Filter = "json files (*.json)|*.json|All Files (*.*)|*.*";
            openFileDialog1.FilterIndex = 1;
            openFileDialog1.RestoreDirectory = true;

            if (openFileDialog1.ShowDialog() == DialogResult.OK)
            {
                //clear device
                try
                {
                    Properties.Settings.Default.lastMotorData = string.Empty;
                    motor.Close();
                    motor.Open();
                }
                catch (PhidgetException ex)
                {
                    errorBox.addMessage("Issue resetting controller: " + ex.Message);
                }
                Thread.Sleep(1000);
                // DoEvents handles pending window messages after the wait, before the file is read
                // and populate fills the fields.
                Application.DoEvents();

                filePath = openFileDialog1.FileName;

                using (StreamReader sr = new StreamReader(openFileDialog1.OpenFile()))
                {
                    try
                    {
                        Properties.Settings.Default.lastMotorData = openFileDialog1.FileName;
                        Properties.Settings.Default.Save();

                        string[] split = openFileDialog1.FileName.Split('\\');
                        fileNameLabel.Text = split[split.Length - 1];

                        fileContent = sr.ReadToEnd();

                        data = JsonConvert.DeserializeObject<PID_DATA>(fileContent);
                    }
                    catch (Exception ex)
                    {
                        errorBox.addMessage("Error reading parameters file: " + ex.Message);
                        return;
                    }

                    populate(data);
                }
            }
        }

        /// <summary>
        /// restoreDefaultsToolStripMenuItem_Click reopens the channel and puts the recorded
        /// defaults in the fields, then forgets the last file. updateGUI at the end replaces the
        /// fields with what the channel reports, even if the reopen failed.
        /// </summary>
        private void restoreDefaultsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            try
            {
                setEngaged.Text = "Engage Motor";
                motor.Close();
                motor.Open();
                Thread.Sleep(1000);

                rescaleText.Text = defaults.rescaleFactor.ToString();
                kpText.Text = defaults.Kp.ToString();
                kiText.Text = defaults.Ki.ToString();
                kdText.Text = defaults.Kd.ToString();
                accelerationText.Text = defaults.acceleration.ToString();
                deadBandText.Text = defaults.deadband.ToString();
                hallSensorBox.Checked = false;

                Properties.Settings.Default.lastMotorData = string.Empty;
                Properties.Settings.Default.Save();

                fileNameLabel.Text = "Controller Defaults";
            }
            catch (PhidgetException ex)
            {
                errorBox.addMessage("Error setting default values: " + ex.Message);
            }

            updateGUI(motor);
        }

        /// <summary>
        /// Given a PID_DATA object, quickly set the necessary textboxes 
        /// from its parameters.
        /// </summary>
        /// <param name="info">
        /// PID_DATA object: parameters to set GUI elements.
        /// </param>
        /// <param name="fallback">
        /// Set when info holds the device defaults, which are not loaded again if they fail.
        /// </param>
        private void populate(PID_DATA info, bool fallback = false)
        {
            try
            {
                // Files whose mode is not VELOCITY are rejected here, which sends populate to the
                // defaults fallback.
                if (info.mode != TunerMode.VELOCITY)
                    throw new Exception("Position parameters detected.");
                // Only these two device IDs offer the encoder/hall choice, so only for them are
                // the check box and the channel's position type set from the file.
                if(motor.DeviceID == DeviceID.PH_MOTOR_VELOCITY_CONTROLLER || motor.DeviceID == DeviceID.PH_BRIDGED_MOTOR_VELOCITY_CONTROLLER_12V)
                {
                    hallSensorBox.Checked = info.useHallSensor;

                    if (hallSensorBox.Checked)
                        motor.PositionType = Phidget22.PositionType.Encoder;
                    else
                        motor.PositionType = Phidget22.PositionType.HallSensor;
                }

                try
                {
                    rescaleText.Text = info.rescaleFactor.ToString();
                    ChangeColor(rescaleText, "green");
                }
                catch
                {
                    errorBox.addMessage("Invalid Rescale");
                    ChangeColor(rescaleText, "red");
                }

                
                kpText.Text = info.kp.ToString();
                // These fields are filled but marked red, because populate does not write them to
                // the channel; Enter or finalizeParameters sends them.
                ChangeColor(kpText, "red");

                kdText.Text = info.kd.ToString();
                ChangeColor(kdText, "red");

                kiText.Text = info.ki.ToString();
                ChangeColor(kiText, "red");

                accelerationText.Text = info.acceleration.ToString();
                ChangeColor(accelerationText, "red");

                deadBandText.Text = info.deadband.ToString();
                ChangeColor(deadBandText, "red");

                // Setting either NumericUpDown Value writes the limit to the channel through its
                // ValueChanged handler. A value outside the control's range throws and sends
                // populate to the fallback.
                currentLimitText.Value = (decimal)info.currentLimit;
                surgeTxt.Value = (decimal)info.surgeLimit;
            }
            catch (Exception ex)
            {
                errorBox.addMessage("Error setting parameters, loading defaults instead. " + ex.Message);
                info = new PID_DATA(TunerMode.VELOCITY, defaults.rescaleFactor, defaults.Kp, defaults.Ki, defaults.Kd, defaults.acceleration, defaults.deadband, defaults.currentLimit, false, defaults.surgeCurrentLimit);
                // fallback limits the retry to one level. If the defaults also fail, the error is
                // reported and populate does not call itself again.
                if (!fallback)
                    populate(info, true);
            }
        }
    }
}
