// Stand-in for the hardware maker's device library (namespace Phidget22): the enumerations the callers name,
// plus the device and channel kinds the simulation file (README) can describe.
using System.ComponentModel;

namespace Phidget22
{
    public enum DeviceID
    {
        Dictionary = 1,
        PN_FIRMWARE_UPGRADE_USB, PN_FIRMWARE_UPGRADE_STM32F0, PN_FIRMWARE_UPGRADE_STM32F3, PN_FIRMWARE_UPGRADE_STM32G0,
        PN_DIGITAL_INPUT_PORT, PN_DIGITAL_OUTPUT_PORT, PN_VOLTAGE_INPUT_PORT, PN_VOLTAGE_RATIO_INPUT_PORT,
        PN_1018, PN_1024, PN_1044, PN_HUB0000, PN_HUB0001, PN_HUB5000, PN_TMP1000, PN_HUM1000,
        PH_MOTOR_VELOCITY_CONTROLLER, PH_MOTOR_VELOCITY_CONTROLLER_30V, PH_BRIDGED_MOTOR_VELOCITY_CONTROLLER,
        PH_BRIDGED_MOTOR_VELOCITY_CONTROLLER_12V, PH_MOTOR_CONTROLLER, PH_BRIDGED_MOTOR_CONTROLLER_20V
    }

    public enum DeviceClass { Dictionary = 1, FirmwareUpgrade, Hub, InterfaceKit, MeshDongle, MotorControl, RFID, Spatial, VINT }

    /// <summary>
    /// Only the channel classes these callers need are declared, and they are numbered in
    /// declaration order from 1. The library's ChannelClass also lists many others, such as
    /// Stepper, RCServo and DCMotor.
    /// </summary>
    public enum ChannelClass
    {
        Accelerometer = 1, Dictionary, DigitalInput, DigitalOutput, FirmwareUpgrade, Gyroscope, Hub, HumiditySensor,
        Magnetometer, MotorVelocityController, RFID, Spatial, TemperatureSensor, VoltageInput, VoltageRatioInput
    }

    public enum ChannelSubclass { None = 1 }

    public enum HubPortMode { VINT = 0, DigitalInput, DigitalOutput, VoltageInput, VoltageRatioInput }

    public enum ErrorCode
    {
        [Description("Not Supported")] Unsupported = 2,
        [Description("Invalid Argument")] InvalidArgument = 3,
        [Description("Timed Out")] Timeout = 13,
        [Description("Unexpected Error")] Unexpected = 28,
        [Description("Wrong Device")] WrongDevice = 50,
        [Description("Unknown or Invalid Value")] UnknownValue = 51,
        [Description("Device not Attached")] NotAttached = 52,
        [Description("Closed")] Closed = 56
    }

    public enum ErrorEventCode
    {
        [Description("Motor Not Engaged")] MotorNotEngaged = 0x1101,
        [Description("Bad Inductance Measurement")] BadInductanceMeasurement = 0x1102
    }

    public enum PositionType { Encoder = 1, HallSensor }

    public enum ServerType { None = 0, Device = 3, DeviceRemote = 4, SBC = 6 }

    /// <summary>Descriptions lower-cased are the network server's level names.</summary>
    public enum LogLevel
    {
        [Description("Critical")] Critical = 1,
        [Description("Error")] Error = 2,
        [Description("Warning")] Warning = 3,
        [Description("Info")] Info = 4,
        [Description("Debug")] Debug = 5,
        [Description("Verbose")] Verbose = 6
    }
}
