namespace MotorVelocityController_Example
{
	/// <summary>
	/// A set of controller parameters as kept in a parameters file. The file is this object as
	/// JSON, so the member names are the file's keys; mode is stored as its number.
	/// </summary>
	public class PID_DATA
	{
		public TunerMode mode;
		public double rescaleFactor;
		public double kp;
		public double ki;
		public double kd;
		public double acceleration;
		public double deadband;
		public double currentLimit;
		/// <summary>The state of the "Use Encoder for Position" box: true means encoder.</summary>
		public bool useHallSensor;
		public double surgeLimit;

		public PID_DATA()
		{
		}

		public PID_DATA(TunerMode mode, double rescaleFactor, double kp, double ki, double kd, double acceleration, double deadband,
			double currentLimit, bool useHallSensor, double surgeLimit)
		{
			this.mode = mode;
			this.rescaleFactor = rescaleFactor;
			this.kp = kp;
			this.ki = ki;
			this.kd = kd;
			this.acceleration = acceleration;
			this.deadband = deadband;
			this.currentLimit = currentLimit;
			this.useHallSensor = useHallSensor;
			this.surgeLimit = surgeLimit;
		}
	}
}
