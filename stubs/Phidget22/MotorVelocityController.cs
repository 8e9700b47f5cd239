// Stand-in for the hardware maker's device library (namespace Phidget22): a motor velocity controller channel
// driving a plain simulated motor (velocity ramps to the target at the set acceleration while engaged).
using System;
using System.Linq;
using System.Threading;
using Phidget22.Events;

namespace Phidget22
{
    /// <summary>Motor state of an opened channel; a channel opened again starts from these defaults.
    /// Velocities are kept unscaled and shown multiplied by RescaleFactor.</summary>
    internal class Motor
    {
        /// <summary>
        /// Tick uses only kp, as a plain proportional pull of vel toward expected. ki and kd are
        /// stored by their setters and never read here. On the device, all three gains tune its
        /// velocity control loop.
        /// </summary>
        internal double accel, maxAccel, maxVel, deadBand, kp = 20, ki = 5, kd, rf = 1, target, vel, expected, duty;
        /// <summary>
        /// These current limits only bound what the setters accept. Tick computes no current and
        /// never reads cur, surge or failCur, so they never limit the motor as the controller's
        /// limits do on the hardware.
        /// </summary>
        internal double cur, minCur, maxCur, surge, failCur, inductance;
        internal bool engaged, expOn, brake, inductanceKnown;
        internal PositionType pos = PositionType.HallSensor;
        internal int interval, minInterval;
        internal ChanState st;
        Timer timer;
        double lastV = double.NaN, lastD = double.NaN;

        internal Motor(SimDevice d, ChanState st)
        {
            this.st = st;
            maxVel = d.Num("maxvelocity", 10000);
            maxAccel = d.Num("maxaccel", 100000);
            accel = Math.Min(d.Num("accel", 1000), maxAccel / 10);
            minCur = d.Num("mincurrent", 0.5);
            maxCur = d.Num("maxcurrent", 25);
            cur = failCur = d.Num("current", 2);
            surge = d.Num("surge", 5);
            inductance = d.Num("inductance", 0.0005);
            inductanceKnown = !d.Has("badinductance");
            minInterval = (int)d.Num("mindatainterval", 20);
            interval = Math.Max(100, minInterval);
        }

        internal double MaxAccel { get { return pos == PositionType.HallSensor ? maxAccel / 10 : maxAccel; } }

        internal void Run()
        {
            if (timer == null)
                timer = new Timer(_ => Tick());
            timer.Change(interval, interval);
        }

        internal void Stop()
        {
            if (timer != null)
                timer.Dispose();
            timer = null;
        }

        void Tick()
        {
            lock (Sim.L)
            {
                if (timer == null)
                    return;
                double dt = interval / 1000.0;
                if (engaged)
                {
                    double a = accel * dt;
                    expected += Math.Max(-a, Math.Min(a, target - expected));
                    double err = expected - vel;
                    if (Math.Abs(err) > deadBand)
                        vel += err * Math.Min(1, kp * dt);
                    // DutyCycle is derived from the simulated velocity over maxVel and clamped to
                    // ±1, not measured as the library reports it. For example, vel 5000 with err 0
                    // and maxVel 10000 gives 0.5.
                    duty = Math.Max(-1, Math.Min(1, (vel + err * kp * dt) / maxVel));
                }
                else
                {
                    vel -= vel * Math.Min(1, 2 * dt);
                    if (Math.Abs(vel) < maxVel * 1e-4)
                        vel = 0;
                    expected = vel;
                    duty = 0;
                }
                double v = vel * rf, dc = duty;
                bool sendV = engaged || v != lastV, sendD = dc != lastD;
                lastV = v;
                lastD = dc;
                foreach (MotorVelocityController o in Sim.Opened.OfType<MotorVelocityController>().Where(x => x.attached && x.st == st))
                {
                    MotorVelocityController m = o;
                    if (sendV)
                        Sim.Post(m.ctx, () => m.OnVelocity(v));
                    if (sendD)
                        Sim.Post(m.ctx, () => m.OnDuty(dc));
                }
            }
        }
    }

    public class MotorVelocityController : Phidget
    {
        public MotorVelocityController() { }

        internal override ChannelClass? TypeClass { get { return ChannelClass.MotorVelocityController; } }

        public event MotorVelocityControllerVelocityChangeEventHandler VelocityChange;
        public event MotorVelocityControllerDutyCycleUpdateEventHandler DutyCycleUpdate;

        internal void OnVelocity(double v) { var h = VelocityChange; if (h != null) h(this, new MotorVelocityControllerVelocityChangeEventArgs(v)); }
        internal void OnDuty(double d) { var h = DutyCycleUpdate; if (h != null) h(this, new MotorVelocityControllerDutyCycleUpdateEventArgs(d)); }

        internal void Start()
        {
            if (st.Motor == null)
                st.Motor = new Motor(dev.sim, st);
            st.Motor.Run();
        }

        /// <summary>Motor of an attached channel, for reading (defaults while nobody has it open).</summary>
        Motor M
        {
            get
            {
                if (!attached || st == null)
                    throw Err(ErrorCode.NotAttached, "the channel is not attached");
                return st.Motor ?? new Motor(dev.sim, st);
            }
        }

        /// <summary>Motor of an open, attached channel, for writing.</summary>
        Motor W
        {
            get
            {
                Bound.GetType();
                return M;
            }
        }

        static double Range(double v, double min, double max, string what)
        {
            if (double.IsNaN(v) || v < min || v > max)
                throw Err(ErrorCode.InvalidArgument, what + " must be between " + min + " and " + max);
            return v;
        }

        void Raise(ErrorEventCode code, string text)
        {
            foreach (Phidget o in Sim.Opened.Where(x => x.attached && x.st == st))
            {
                Phidget p = o;
                Sim.Post(p.ctx, () => p.OnError(code, text));
            }
        }

        public double Acceleration
        {
            get { lock (Sim.L) { Motor m = M; return m.accel * Math.Abs(m.rf); } }
            set { lock (Sim.L) { Motor m = W; m.accel = Range(value / Math.Abs(m.rf), m.MaxAccel / 1e5, m.MaxAccel, "Acceleration" + " (unscaled)"); } }
        }

        public double MaxAcceleration { get { lock (Sim.L) { Motor m = M; return m.MaxAccel * Math.Abs(m.rf); } } }

        public double DeadBand
        {
            get { lock (Sim.L) { Motor m = M; return m.deadBand * Math.Abs(m.rf); } }
            set { lock (Sim.L) { Motor m = W; m.deadBand = Range(value / Math.Abs(m.rf), 0, m.maxVel, "DeadBand (unscaled)"); } }
        }

        public double Kp
        {
            get { lock (Sim.L) return M.kp; }
            set { lock (Sim.L) W.kp = Range(value, -1000, 1000, "Kp"); }
        }

        public double Ki
        {
            get { lock (Sim.L) return M.ki; }
            set { lock (Sim.L) W.ki = Range(value, -1000, 1000, "Ki"); }
        }

        public double Kd
        {
            get { lock (Sim.L) return M.kd; }
            set { lock (Sim.L) W.kd = Range(value, -1000, 1000, "Kd"); }
        }

        public double RescaleFactor
        {
            get { lock (Sim.L) return M.rf; }
            set
            {
                lock (Sim.L)
                {
                    Motor m = W;
                    if (value == 0 || double.IsNaN(value) || double.IsInfinity(value))
                        throw Err(ErrorCode.InvalidArgument, "RescaleFactor must be a finite number other than 0");
                    m.rf = value;
                }
            }
        }

        public bool Engaged
        {
            get { lock (Sim.L) return M.engaged; }
            set
            {
                lock (Sim.L)
                {
                    Motor m = W;
                    if (value && !m.inductanceKnown)
                    {
                        Raise(ErrorEventCode.BadInductanceMeasurement, "The motor inductance could not be measured. Set Inductance.");
                        return;
                    }
                    if (value && !m.engaged)
                        m.expected = m.vel;
                    m.engaged = value;
                }
            }
        }

        public double TargetVelocity
        {
            get { lock (Sim.L) { Motor m = M; return m.target * m.rf; } }
            set
            {
                lock (Sim.L)
                {
                    Motor m = W;
                    m.target = Range(value / m.rf, -m.maxVel, m.maxVel, "TargetVelocity (unscaled)");
                    if (value != 0 && !m.engaged)
                        Raise(ErrorEventCode.MotorNotEngaged, "Target velocity set while the motor is not engaged.");
                }
            }
        }

        public bool EnableExpectedVelocity
        {
            get { lock (Sim.L) return M.expOn; }
            set { lock (Sim.L) W.expOn = value; }
        }

        public double ExpectedVelocity
        {
            get
            {
                lock (Sim.L)
                {
                    Motor m = M;
                    if (!m.expOn)
                        throw Err(ErrorCode.UnknownValue, "EnableExpectedVelocity is off");
                    return m.expected * m.rf;
                }
            }
        }

        public double DutyCycle { get { lock (Sim.L) return M.duty; } }

        public double MinCurrentLimit { get { lock (Sim.L) return M.minCur; } }
        public double MaxCurrentLimit { get { lock (Sim.L) return M.maxCur; } }

        /// <summary>A current limit above the surge limit raises the surge limit with it (PropertyChange).</summary>
        public double CurrentLimit
        {
            get { lock (Sim.L) return M.cur; }
            set
            {
                lock (Sim.L)
                {
                    Motor m = W;
                    m.cur = Range(value, m.minCur, m.maxCur, "CurrentLimit");
                    if (!dev.sim.Has("nosurge") && m.surge < m.cur)
                    {
                        m.surge = m.cur;
                        foreach (Phidget o in Sim.Opened.Where(x => x.attached && x.st == st))
                        {
                            Phidget p = o;
                            Sim.Post(p.ctx, () => p.OnPropertyChange("SurgeCurrentLimit"));
                        }
                    }
                }
            }
        }

        public double SurgeCurrentLimit
        {
            get { lock (Sim.L) { Motor m = M; Surge(); return m.surge; } }
            set { lock (Sim.L) { Motor m = W; Surge(); m.surge = Range(value, m.minCur, m.maxCur, "SurgeCurrentLimit"); } }
        }

        void Surge()
        {
            if (dev.sim.Has("nosurge"))
                throw Err(ErrorCode.Unsupported, "this controller has no surge current limit");
        }

        public double Inductance
        {
            get
            {
                lock (Sim.L)
                {
                    Motor m = M;
                    if (!m.inductanceKnown)
                        throw Err(ErrorCode.UnknownValue, "the inductance has not been measured");
                    return m.inductance;
                }
            }
            set
            {
                lock (Sim.L)
                {
                    Motor m = W;
                    m.inductance = Range(value, 1e-6, 1, "Inductance");
                    m.inductanceKnown = true;
                }
            }
        }

        /// <summary>
        /// Only stored: Tick never reads brake or failCur, so neither ever brakes or limits the
        /// motor. On the device, these settings decide how the controller behaves once its failsafe
        /// trips.
        /// </summary>
        public bool FailsafeBrakingEnabled
        {
            get { lock (Sim.L) return M.brake; }
            set { lock (Sim.L) W.brake = value; }
        }

        public double FailsafeCurrentLimit
        {
            get { lock (Sim.L) return M.failCur; }
            set { lock (Sim.L) { Motor m = W; m.failCur = Range(value, m.minCur, m.maxCur, "FailsafeCurrentLimit"); } }
        }

        public PositionType PositionType
        {
            get { lock (Sim.L) return M.pos; }
            set
            {
                lock (Sim.L)
                {
                    Motor m = W;
                    if (!Enum.IsDefined(typeof(PositionType), value))
                        throw Err(ErrorCode.InvalidArgument, "PositionType");
                    m.pos = value;
                    m.accel = Math.Min(m.accel, m.MaxAccel);
                }
            }
        }

        public int DataInterval
        {
            get { lock (Sim.L) return M.interval; }
            set
            {
                lock (Sim.L)
                {
                    Motor m = W;
                    m.interval = (int)Range(value, m.minInterval, 60000, "DataInterval");
                    m.Run();
                }
            }
        }

        public int MinDataInterval { get { lock (Sim.L) return M.minInterval; } }
    }
}
