using System.Configuration;

namespace MotorVelocityController_Example.Properties
{
	/// <summary>
	/// The example's user settings: the parameters file used last ("" when there is none) and the
	/// chosen sandbox graph length in seconds.
	/// </summary>
	internal sealed class Settings : ApplicationSettingsBase
	{
		private static readonly Settings defaultInstance = (Settings)Synchronized(new Settings());

		public static Settings Default
		{
			get { return defaultInstance; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("")]
		public string lastMotorData
		{
			get { return (string)this["lastMotorData"]; }
			set { this["lastMotorData"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("60")]
		public int dataPoints
		{
			get { return (int)this["dataPoints"]; }
			set { this["dataPoints"] = value; }
		}

		[UserScopedSetting]
		[DefaultSettingValue("False")]
		public bool isDataPointsSet
		{
			get { return (bool)this["isDataPointsSet"]; }
			set { this["isDataPointsSet"] = value; }
		}
	}
}
